/*
 * A coin pile that pays coinsPileValue (100 by default) the first time it is picked up and
 * coinSingleValue (1 by default) on later pickups, with no prize miniature move.
 */
using UnityEngine;

public class CoinsPile : Collectable
{
    [SerializeField] private CoinsPileID uniqueID;
    [Header("•Coins Configuration")]
    [SerializeField] private int coinsPileValue = 100;
    [SerializeField] private int coinSingleValue = 1;


    private void Start()
    {
        kind = m_kind.coinspile;
        myID = (uint)uniqueID;

        playerShowsMiniature = false;

        Initialize();
    }

    public override void NewCollectableAction()
    {
        GameMaster.main.AddCoins(coinsPileValue);
    }

    public override void OldCollectableAction()
    {
        GameMaster.main.AddCoins(coinSingleValue);
    }
}
