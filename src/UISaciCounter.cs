/*
 * Each time it is enabled, counts the set bits of the gnomes mask with Utils.BitCount and shows
 * them as two digits, or hides the panel when the count is zero; the LocalGameData reference is
 * fetched once and reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISaciCounter : MonoBehaviour
{
    [Header("Counter Configuration")]
    [SerializeField] private Text counterLabel;
    [SerializeField] private GameObject counterPanel;
    private GameData gameData;

    private void GetGameData()
    {
        if(gameData == null)
        {
            gameData = GameMaster.main.LocalGameData;
        }
    }

    private void OnEnable() 
    {
        GetGameData();
        if(Utils.BitCount(gameData.gnomes) <= 0)
        {
            counterPanel.SetActive(false);
            return;
        }

        counterPanel.SetActive(true);
        counterLabel.text = Utils.BitCount(gameData.gnomes).ToString("00");
    }
}
