/*
 * Stores named on/off flags (unlocks, tutorials seen, achievements, owned cosmetics) as single
 * bits packed into two 64-bit values kept by Statistics. Enum values 0 to 63 map to bits of the
 * BooleanStore stat, and values from 64 up map to bits of BooleanStore2, offset by 64. Set reads
 * the matching value, changes one bit with Write and records the whole value back. Get reads it
 * and tests one bit with Read. The class is a scene singleton that is reached through GetInstance
 * once Awake has run.
 */
using UnityEngine;

public class BooleanStore : MonoBehaviour
{
    private static BooleanStore instance = null;
    /// <summary>
    /// Returns null until some BooleanStore's Awake has run.
    /// </summary>
    public static BooleanStore GetInstance()    { return instance; }

    /// <summary>
    /// Members have no explicit values, so each name's position is its bit index. Inserting or
    /// reordering names shifts every later flag onto a different stored bit.
    /// </summary>
    public enum BooleanName
    {
        // This enum should only have 128 values max! If you add more, you'll have to add functionality to the BooleanStore itself.
        TimedModeClicked,
        SurvivalModeClicked,
        
        TimedModeUnlocked,
        SurvivalModeUnlocked,
        ArcticUnlocked,
        DesertUnlocked,
        CandylandUnlocked,
        ForestUnlocked,
        SwampUnlocked,
        EasyModeTutorialPlayed,
        TimedModeTutorialPlayed,
        CoconutBombUnlocked,
        NormalModeTutorialPlayed,
        FruitSmasherUnlocked,
        SkullModeTutorialPlayed,
        TheNukeUnlocked,
        ClockMagnetUnlocked,
        SkullSmasherUnlocked,
        AchievementBeatTimeMode,
        TNTDetonatorUnlocked,
        RainbowFruitUnlocked,
        AchievementColorCoordinator,
        TNTBlobsUnlocked,
        AchievementFunGuy,
        AchievementUnlockExpert,
        ScoreModifierUnlocked,
        ChainBonusUnlocked,
        ArcticClicked,
        DesertClicked,
        CandylandClicked,
        ForestClicked,
        SwampClicked,
        AchievementNorMal,
        AchievementClockHead,
        AchievementCurses,
        AchievementStrawberryBlobs,
        AchievementMaxPower,
        AchievementTimeCop,
        AchievementSkullSmasher,
        AchievementPuckerUp,
        AchievementRankHigh,
        AchievementRankLow,
        AchievementTetrimino,
        AchievementWasteRainbow,
        AchievementLucky7,
        AchievementBlobsAway,
        AchievementTetriminoMaestro,
        AchievementMillionaireMal,
        AchievementDaBomb,
        AchievementDestroyerOfBlobs,
        AchievementLearned,
        AchievementEnvironment,
        AchievementWatchMaker,
        AchievementBoneHead,
        AchievementRankMedium,
        DesertPackUnlocked,
        AchievementChallengerArrived,
        FreezeDropTutorialPlayed,
        FreezeDropUnlocked,
        AchievementRank50,
        AchievementNatureFreak,
        AchievementWhoMadeThis,
        AchievementPumpkinPi,
        MoonAreaClicked,
        MoonAreaUnlocked,
        AchievementFashionable,
        ElitePackPurchased,
        AchievementSunrise,
        MalwearExclusiveKnight,
        MalwearExclusiveRobot,
        NormalModeClicked,
        NormalModeUnlocked,
        BarrierUnlocked,
        AchievementMoonBlobs,
        AchievementExpertGames,
        MainMenuTutorialPlayed,
        StageSelectTutorialPlayed,
        GameOverTutorialLeaderboardsPlayed,
        ShoppeTutorialPlayed,
        WukAreaUnlocked,
        WukAreaClicked,
        AchievementBeatEasy,
        AchievementBeatNormal,
        AchievementBeatSkull,
        MalwearExclusiveWindupKnight,
        MalwearExclusiveUFO,
        ShoppeUITutorialPlayed,
        MalwearProfessional,
        MalwearMushroom,
        MalwearGraduate,
        MalwearCop,
        AchievementWindupKnight,
        QuickplayTutorialTutorialPlayed,
        AchievementBeatQuickplay,
        AchievementTristar,
        EasyModeClicked,
        QuickplayModeClicked,
        AchievementStarCatcher,
        MushroomPopperUnlocked,
        AchievementBeatFungusMode,
        AchievementTotalNumberFungusGames,
        AchievementNumberMushrooms,
        FungusModeUnlocked,
        FungusModeClicked,
        ZenModeClicked,
        ZenModeUnlocked,
        CupcakeModeUnlocked,
        CupcakeModeClicked,
        FungusTutorialPlayed,
        CupcakeTutorialPlayed,
        EasyModeUnlocked,
        AchievementBeatCupcakeMode,
        AchievementPlayNumberGamesCupcake,
        MalwearBunny,
        MalwearLuckyHat,
        MalwearPirate,
        MalwearCat,
        MalwearArrow,
        MalwearNoveltyGlasses,
        MalwearCrown,
        MalwearScotsman,
        MalwearNewYears,
        MalwearValentines,
        MalwearPumpkin,
        MalwearTurkey,
        MalwearReindeer,
        MalwearFreedomHat,
        MalwearAngel
    };

    private void Awake()
    {
        // A second BooleanStore trips this assert and then replaces the first as the instance.
        Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
        instance = this;
    }

    public void Set(BooleanName name, bool value)
    {
        // The upper bound is written in terms of the last enum member, so new names must stay
        // after it or this check must move.
        Logger.Assert( name < BooleanName.MalwearAngel+1, "BooleanStore cannot store more than 128 bools! (" + name + ")" );

        // Example: a name with value 70 goes to BooleanStore2 as bit 6.
        if ((int)name < 64)
        {
            // The long/ulong casts carry the same 64 bits, so bit 63 survives the round trip.
            ulong bitfield = (ulong)Statistics.GetInstance().GetLong( StatNames.BooleanStore );
            bitfield = Write( bitfield, (int)name, value );
            Statistics.GetInstance().Record( StatNames.BooleanStore, (long)bitfield );
        }
        else
        {
            ulong bitfield = (ulong)Statistics.GetInstance().GetLong( StatNames.BooleanStore2 );
            bitfield = Write( bitfield, (int)name - 64, value );
            Statistics.GetInstance().Record( StatNames.BooleanStore2, (long)bitfield );
        }
    }

    public bool Get(BooleanName name)
    {
        Logger.Assert( name < BooleanName.MalwearAngel+1, "BooleanStore cannot store more than 128 bools! (" + name + ")" );

        bool state = false;
        if ((int)name < 64)
        {
            ulong bitfield = (ulong)Statistics.GetInstance().GetLong( StatNames.BooleanStore );
            state = Read( bitfield, (int)name );
        }
        else
        {
            ulong bitfield = (ulong)Statistics.GetInstance().GetLong( StatNames.BooleanStore2 );
            state = Read (bitfield, (int)name - 64 );
        }
        return state;
    }

    /// <summary>
    /// Returns a copy of field with one bit set or cleared. The caller must store the result,
    /// because the argument is passed by value.
    /// </summary>
    private ulong Write(ulong field, int bit, bool value)
    {
        // 1UL makes the shift 64-bit. An int 1 shifted by 40 would use only the low 5 bits of the
        // count and set bit 8 instead.
        ulong flag = 1UL << bit;
        if (value)
        {
            field |= flag;
        }
        else
        {
            field &= ~flag;
        }

        return field;
    }

    private bool Read(ulong bitfield, int bit)
    {
        ulong flag = 1UL << bit;
        return (bitfield & flag) != 0;
    }

    /// <summary>
    /// Logs both raw values, then every flag name with its state. This relies on the enum values
    /// running 0, 1, 2 and so on in declaration order, so that index i is the name at i.
    /// </summary>
    public void Print()
    {
        ulong bitfield = (ulong)Statistics.GetInstance().GetLong( StatNames.BooleanStore );
        ulong bitfield2 = (ulong)Statistics.GetInstance().GetLong( StatNames.BooleanStore2 );
        string[] names = System.Enum.GetNames(typeof(BooleanName));
        string output = string.Empty;
        output += bitfield;
        output += "\n";
        output += bitfield2;
        output += "\n";

        for (int i = 0; i < names.Length; ++i)
        {
            output += names[i] + ": " + (Get ((BooleanName)i) ? "true" : "false");
            output += "\n";
        }

        Logger.Log(output);
    }
}
