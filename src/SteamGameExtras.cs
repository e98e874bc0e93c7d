/*
 * Pauses the game through GameMaster while the Steam overlay is open and resumes it when the
 * overlay closes.
 */
using Steamworks;
using UnityEngine;

public class SteamGameExtras : MonoBehaviour
{
    private Callback<GameOverlayActivated_t> m_OverlayCallback;

    void Start() {
        m_OverlayCallback = Callback<GameOverlayActivated_t>.Create(OnSteamGameOverlay);
    }

    private void OnSteamGameOverlay(GameOverlayActivated_t result) {
        // m_bActive is nonzero when the overlay opens and zero when it closes.
        if (result.m_bActive != 0) {
            //Pause The Game
            Singleton<GameMaster>.main.ExternalPause(true);
        } else {
            //Resume the game
            Singleton<GameMaster>.main.ExternalPause(false);
        }
    }
}
