using UnityEngine;

public class ImpulseAdvertisementSettings : MonoBehaviour
{
    /// <summary>
    /// Set by whichever instance runs Awake last. Null until one does.
    /// </summary>
    public static ImpulseAdvertisementSettings Instance;

    // If the node id is under this number, then an advertisement cannot be activated.
    public int m_noOffersOnNodesUnderThisId = 4;

    // From 0 to 100, the chance a gemboard will appear
    public int m_chanceToAppearGemboard = 20;

    // From 0 to 100, the chance they will see an offer for extra time/moves 
    public int m_chanceToOfferExtraTimeMoves = 30;
    
    // From 0 to 100, the chance they will see an offer for unit buffs 
    public int m_chanceToOfferUnitBuffs = 30;
    
    // From 0 to 100, the chance they will see an offer for a gold buff 
    public int m_chanceToOfferGoldBuff = 30;

    // From 0 to 100, the chance they will see an offer for additional heroes
    public int m_chanceToOfferAdditionalHero = 30;

    // From 0 to 100, the chance they will see an offer for increased unit cap
    public int m_chanceToOfferIncreaseUnitCap = 30;

    // How many extra moves/time percentage bonus
    public int m_percentExtraTime = 20;
    public int m_percentExtraMoves = 10;

    // The attack/defense bonus of units
    public int m_unitBuffBonus = 20;

    // Gold multiplier bonus
    public int m_goldMultiplierBonus = 2;

    // How many heroes will be spawned during one of the levels.
    public int m_numberOfHeroesSpawned = 1;

    // Increase unit cap
    public int m_unitCapIncrease = 5;

    public int m_offersBeforeSuperOffer = 10;

    public int m_superOfferMultiplier = 2;


    public void Awake()
    {
        Instance = this;
    }
}
