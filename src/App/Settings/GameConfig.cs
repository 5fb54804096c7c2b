/*
 * Loads a fixed set of game tuning values once from the JSON text file at Config/appConfig and
 * serves them in two ways. The static constructor reads each key through one of the private
 * ReadInt, ReadFloat, ReadBool or ReadString helpers, which all share one serializer. Each result
 * goes into its own readonly field and is also copied into one of four typed KeyedMap tables under
 * the same JSON key text. Typed accessor methods return the fields directly, while the GetX and
 * LookupX pairs find a value by key name in the matching table. The serializer and the four tables
 * must exist before the first read, so they are set up first in the constructor. Nothing in this
 * class changes a value after the constructor finishes.
 */
using C;

namespace App.Settings
{
    public static class GameConfig
    {
        /// <summary>
        /// Path passed to the serializer factory in the static constructor. It is kept as a field,
        /// but only the constructor uses it.
        /// </summary>
        private static readonly ni.utils.str.Str configPath;
        /// <summary>
        /// Shared JSON source for every Read helper. It is created from configPath before any key
        /// is read, so each helper can call getJSONNode on it without a null check.
        /// </summary>
        private static readonly ni.serialization.JsonSerializer serializer;
        /// <summary>
        /// Table behind GetInt and LookupInt. It is keyed by the exact JSON key text, such as
        /// ShopItemCost_3, not by the field or accessor name. It is filled only by the static
        /// constructor, one entry for each value read with ReadInt.
        /// </summary>
        private static readonly KeyedMap<ni.utils.str.Str, int> intValues;
        /// <summary>
        /// Table behind GetFloat and LookupFloat. It holds only the values read with ReadFloat, so
        /// a key read as an int, such as booster_helicopter_runspeed, never appears here.
        /// </summary>
        private static readonly KeyedMap<ni.utils.str.Str, float> floatValues;
        /// <summary>
        /// Table behind GetBool and LookupBool. Only one key, ShowLevelGuides, is read with
        /// ReadBool, so this table gets exactly one entry.
        /// </summary>
        private static readonly KeyedMap<ni.utils.str.Str, bool> boolValues;
        /// <summary>
        /// Table behind GetString and LookupString. Because ReadString returns null for a missing
        /// key, an entry can be stored with a null value, and a lookup can then yield null.
        /// </summary>
        private static readonly KeyedMap<ni.utils.str.Str, ni.utils.str.Str> stringValues;
        /// <summary>
        /// The readonly fields from here on are each assigned exactly once in the static
        /// constructor. Each keeps the same value that the constructor also puts into the typed
        /// table, so the typed accessor and the key-based getter for one setting agree.
        /// </summary>
        private static readonly int levelInfoPopupUpdateTime;
        /// <summary>
        /// Filled from the JSON key WorkerMAName, whose capitalisation differs from this field's
        /// name. Key-based lookups must use the JSON spelling.
        /// </summary>
        private static readonly ni.utils.str.Str workerMaName;
        private static readonly int boosterVerticalProgressbarTime;
        private static readonly float craneSpeed;
        private static readonly int newbieMode3StarsExtraTime;
        private static readonly float achieveTooltipOffsetY;
        private static readonly int shopItemCost3;
        private static readonly float boosterBoatRunspeed;
        private static readonly float shopItem11Coeff;
        /// <summary>
        /// Kept as the raw Str text of the chainsawResult node. It is not parsed here, and it is
        /// null if the key is missing.
        /// </summary>
        private static readonly ni.utils.str.Str chainsawResult;
        private static readonly float shopItem2Coeff;
        private static readonly int shopItemCost2;
        private static readonly int shopItemsOnPage;
        private static readonly int shopAvailableFromLevel;
        private static readonly float helicopterRunEngineTime;
        /// <summary>
        /// Held as text, not as a number: lightningtrapCost is read with ReadString, so no numeric
        /// conversion happens in this class.
        /// </summary>
        private static readonly ni.utils.str.Str lightningtrapCost;
        private static readonly float shopItem7Coeff;
        private static readonly int timeToShowAchieveFoundPopup;
        private static readonly int boosterWorkerAddTime;
        private static readonly int livingArea;
        /// <summary>
        /// The only value read through ReadBool. A text other than true or false makes bool.Parse
        /// throw while the class is being initialised.
        /// </summary>
        private static readonly bool showLevelGuides;
        private static readonly ni.utils.str.Str watercanonResult;
        private static readonly int placeAudience;
        private static readonly int boosterWorkerAdd;
        private static readonly int stageFame;
        private static readonly ni.utils.str.Str chainsawCost;
        private static readonly ni.utils.str.Str lightningtrapResult;
        private static readonly float helicopterLandingDistance;
        private static readonly int shopItemCost0;
        private static readonly int shopNumberOfTabs;
        private static readonly float shopItem0Coeff;
        private static readonly int boosterRunspeedTime;
        private static readonly float boosterWorkerJobspeed;
        private static readonly float kangarooSpeed;
        private static readonly float shopItem5Coeff;
        private static readonly int biographyGroups5;
        private static readonly int levelCompletedEventDelay;
        private static readonly float planeSpeed;
        private static readonly int templeZeus;
        private static readonly int boosterWorkerRunspeedTime;
        private static readonly float bearSpeed;
        private static readonly float catSpeed;
        private static readonly float goodDogSpeed;
        private static readonly ni.utils.str.Str biographyAchieveIcon17;
        private static readonly ni.utils.str.Str boosterStoneAmuletVariable;
        private static readonly ni.utils.str.Str biographyAchieveIcon16;
        private static readonly float boosterJobspeed;
        private static readonly ni.utils.str.Str biographyAchieveIcon15;
        private static readonly float helicopterAltitude;
        private static readonly ni.utils.str.Str biographyAchieveIcon14;
        private static readonly float boosterBoatJobspeed;
        private static readonly int protectiveColumn2;
        private static readonly int biographyGroups6;
        private static readonly ni.utils.str.Str biographyAchieveIcon13;
        private static readonly ni.utils.str.Str watercanonCost;
        private static readonly float pandaSpeed;
        private static readonly ni.utils.str.Str biographyAchieveIcon12;
        private static readonly float boosterRunspeed;
        private static readonly int fbiFile4AllowedFromLevel;
        private static readonly ni.utils.str.Str biographyAchieveIcon11;
        private static readonly float characterSpeed;
        private static readonly int protectiveColumn1;
        private static readonly int shopItemCost10;
        private static readonly float boatSpeed;
        private static readonly float helicopterTakeOffTime;
        private static readonly int shopItemCost11;
        private static readonly float dogSpeed;
        private static readonly int fbiFile1AllowedFromLevel;
        private static readonly int biographyGroups7;
        private static readonly int fbiFile6AllowedFromLevel;
        private static readonly int bookAncestors;
        private static readonly float shopItem6Coeff;
        private static readonly int boosterWoodAmuletIncValue;
        private static readonly float medicSpeed;
        private static readonly float shopItem9Coeff;
        private static readonly int boosterStoneAmuletIncValue;
        private static readonly int risingStairs;
        private static readonly int timeoutBuildingIncome;
        private static readonly int biographyGroups3;
        private static readonly int shopItemCost8;
        private static readonly int fbiFilesMinIndex;
        private static readonly float levelInfoPopupOffsetY;
        private static readonly int herasGarden;
        private static readonly float workerSpeed;
        private static readonly float shopItem4Coeff;
        private static readonly float boosterHelicopterJobspeed;
        private static readonly int mapInfoPopupHideTimeout;
        private static readonly int shopItemCost1;
        private static readonly int boosterWorkerJobspeedTime;
        private static readonly int shopItemCost5;
        private static readonly float boosterProductionspeed;
        private static readonly int maxWorkerIconsToShow;
        private static readonly float agentSpeed;
        private static readonly int fbiFile5AllowedFromLevel;
        private static readonly int idolZeus;
        private static readonly int fbiFile2AllowedFromLevel;
        private static readonly int evidenceAvailableFromLevel;
        private static readonly float boosterVehicleJobspeed;
        private static readonly int fbiFilesMaxIndex;
        private static readonly ni.utils.str.Str biographyAchieveIcon06;
        private static readonly ni.utils.str.Str biographyAchieveIcon07;
        private static readonly float helicopterSpeed;
        private static readonly ni.utils.str.Str biographyAchieveIcon04;
        private static readonly int shopItemCost4;
        private static readonly ni.utils.str.Str biographyAchieveIcon05;
        private static readonly int criminalTagsAmount;
        private static readonly ni.utils.str.Str biographyAchieveIcon02;
        private static readonly ni.utils.str.Str biographyAchieveIcon03;
        private static readonly int biographyFriends1;
        private static readonly int personBiographyMinIndex;
        /// <summary>
        /// Declared int, unlike the other booster runspeed fields, which are float. The constructor
        /// reads it with ReadInt, and it lands in intValues.
        /// </summary>
        private static readonly int boosterHelicopterRunspeed;
        private static readonly int biographyFriends2;
        private static readonly int personBiographyMaxIndex;
        private static readonly int biographyFriends3;
        private static readonly ni.utils.str.Str biographyAchieveIcon01;
        private static readonly int fbiFile7AllowedFromLevel;
        private static readonly int biographyFriends4;
        private static readonly int boosterProduceTime;
        private static readonly float shopItem8Coeff;
        private static readonly int biographyFriends5;
        private static readonly int buyWorkerTime;
        private static readonly int evidencesAmount;
        private static readonly int biographyFriends6;
        private static readonly int menuButtonInfoPopupHideTimeout;
        private static readonly int biographyFriends7;
        private static readonly float bulldozerSpeed;
        private static readonly ni.utils.str.Str dosimeterResult;
        private static readonly int shopItemCost7;
        private static readonly int boosterInfoPopupLifetime;
        private static readonly int biographyGroups2;
        private static readonly int boosterStoneTime;
        private static readonly int idolPower;
        private static readonly float trainSpeed;
        private static readonly ni.utils.str.Str chainsawTargetRoles;
        private static readonly int biographyGroups4;
        private static readonly float policemanSpeed;
        private static readonly ni.utils.str.Str dosimeterCost;
        private static readonly int biographyFollowers2;
        private static readonly float liftCabineSpeed;
        private static readonly int levelInfoPopupShowTimeout;
        private static readonly int biographyFollowers3;
        private static readonly int boosterGatherTime;
        private static readonly float shopItem3Coeff;
        private static readonly float helicopterLandingTime;
        private static readonly int biographyGroups1;
        private static readonly float firemanSpeed;
        private static readonly int boosterWoodTime;
        private static readonly int shopItemCost9;
        private static readonly int biographyFollowers1;
        private static readonly int biographyFollowers6;
        private static readonly int menuButtonInfoPopupShowTimeout;
        private static readonly int biographyFollowers7;
        private static readonly int boosterProductionspeedTime;
        private static readonly float boosterVehicleRunspeed;
        private static readonly int biographyFollowers4;
        private static readonly ni.utils.str.Str boosterWoodAmuletVariable;
        private static readonly int fbiFile3AllowedFromLevel;
        private static readonly int biographyFollowers5;
        private static readonly float shopItem1Coeff;
        private static readonly float boosterWorkerRunspeed;
        private static readonly float helicopterStopEngineTime;
        private static readonly int boostersCount;
        private static readonly int boosterJobspeedTime;
        private static readonly int shopItemCost6;
        private static readonly ni.utils.str.Str biographyAchieveIcon24;
        private static readonly ni.utils.str.Str biographyAchieveIcon25;
        private static readonly ni.utils.str.Str biographyAchieveIcon26;
        private static readonly int levelInfoPopupHideTimeout;
        private static readonly ni.utils.str.Str biographyAchieveIcon27;
        private static readonly int fireEternity;
        private static readonly int workerIdleTimeAfterJob;
        /// <summary>
        /// An int, while levelInfoPopupOffsetY and achieveTooltipOffsetY are floats. It is read
        /// with ReadInt and stored in the int table.
        /// </summary>
        private static readonly int mapInfoPopupOffsetY;
        private static readonly int mapInfoPopupShowTimeout;
        /// <summary>
        /// Filled from the JSON key comment like any other string setting, and reachable through
        /// Comment() or GetString.
        /// </summary>
        private static readonly ni.utils.str.Str comment;
        private static readonly ni.utils.str.Str biographyAchieveIcon21;
        private static readonly float shopItem10Coeff;
        private static readonly ni.utils.str.Str biographyAchieveIcon22;
        private static readonly ni.utils.str.Str biographyAchieveIcon23;
        /// <summary>
        /// Runs once, before the first use of any GetConfig member, and performs every file read
        /// this class makes. If any step throws, for example bool.Parse on ShowLevelGuides, the
        /// runtime reports a TypeInitializationException on that and every later access to the
        /// class. Each setting follows the same two-step pattern: read it into the field, then copy
        /// the field into the typed table under the JSON key text.
        /// </summary>
        static GameConfig()
        {
            // The path must be set before the next line, because the serializer is built from it.
            configPath = ni.utils.str.Str.create("Config/appConfig");
            // Every ReadInt, ReadFloat, ReadBool and ReadString call below dereferences
            // serializer, so this assignment has to come before the first of them.
            serializer = ni.serialization.JsonSerializer.createFromTextFile(configPath, true);
            // The four tables are created before any set call, because each set on a still-null
            // readonly table would fail with a NullReferenceException.
            intValues = new KeyedMap<ni.utils.str.Str, int>();
            floatValues = new KeyedMap<ni.utils.str.Str, float>();
            boolValues = new KeyedMap<ni.utils.str.Str, bool>();
            stringValues = new KeyedMap<ni.utils.str.Str, ni.utils.str.Str>();
            // Pattern for every pair that follows. Suppose the node levelInfoPopupUpdateTime holds
            // "500". ReadInt parses it to 500, the field keeps 500, and the next line stores 500
            // under the key text levelInfoPopupUpdateTime. LevelInfoPopupUpdateTime() and
            // GetInt("levelInfoPopupUpdateTime") then both yield 500.
            levelInfoPopupUpdateTime = ReadInt("levelInfoPopupUpdateTime");
            intValues.set(ni.utils.str.Str.create("levelInfoPopupUpdateTime"), levelInfoPopupUpdateTime);
            // The JSON key WorkerMAName differs in case from the field. The same key text is used
            // for the table entry, so GetString must be given WorkerMAName.
            workerMaName = ReadString("WorkerMAName");
            stringValues.set(ni.utils.str.Str.create("WorkerMAName"), workerMaName);
            boosterVerticalProgressbarTime = ReadInt("boosterVerticalProgressbarTime");
            intValues.set(ni.utils.str.Str.create("boosterVerticalProgressbarTime"), boosterVerticalProgressbarTime);
            craneSpeed = ReadFloat("CraneSpeed");
            floatValues.set(ni.utils.str.Str.create("CraneSpeed"), craneSpeed);
            newbieMode3StarsExtraTime = ReadInt("NewbieMode3StarsExtraTime");
            intValues.set(ni.utils.str.Str.create("NewbieMode3StarsExtraTime"), newbieMode3StarsExtraTime);
            achieveTooltipOffsetY = ReadFloat("achieveTooltipOffsetY");
            floatValues.set(ni.utils.str.Str.create("achieveTooltipOffsetY"), achieveTooltipOffsetY);
            // The JSON key ShopItemCost_3 has an underscore that the field and accessor names
            // drop. For example, "250" in the file becomes 250 here, and GetInt("ShopItemCost_3")
            // finds it, while GetInt("ShopItemCost3") looks up a different key.
            shopItemCost3 = ReadInt("ShopItemCost_3");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_3"), shopItemCost3);
            boosterBoatRunspeed = ReadFloat("booster_boat_runspeed");
            floatValues.set(ni.utils.str.Str.create("booster_boat_runspeed"), boosterBoatRunspeed);
            shopItem11Coeff = ReadFloat("ShopItem11_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem11_Coeff"), shopItem11Coeff);
            chainsawResult = ReadString("chainsawResult");
            stringValues.set(ni.utils.str.Str.create("chainsawResult"), chainsawResult);
            shopItem2Coeff = ReadFloat("ShopItem2_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem2_Coeff"), shopItem2Coeff);
            shopItemCost2 = ReadInt("ShopItemCost_2");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_2"), shopItemCost2);
            shopItemsOnPage = ReadInt("ShopItemsOnPage");
            intValues.set(ni.utils.str.Str.create("ShopItemsOnPage"), shopItemsOnPage);
            shopAvailableFromLevel = ReadInt("ShopAvailableFromLevel");
            intValues.set(ni.utils.str.Str.create("ShopAvailableFromLevel"), shopAvailableFromLevel);
            helicopterRunEngineTime = ReadFloat("helicopterRunEngineTime");
            floatValues.set(ni.utils.str.Str.create("helicopterRunEngineTime"), helicopterRunEngineTime);
            lightningtrapCost = ReadString("lightningtrapCost");
            stringValues.set(ni.utils.str.Str.create("lightningtrapCost"), lightningtrapCost);
            shopItem7Coeff = ReadFloat("ShopItem7_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem7_Coeff"), shopItem7Coeff);
            timeToShowAchieveFoundPopup = ReadInt("timeToShowAchieveFoundPopup");
            intValues.set(ni.utils.str.Str.create("timeToShowAchieveFoundPopup"), timeToShowAchieveFoundPopup);
            boosterWorkerAddTime = ReadInt("boosterWorkerAddTime");
            intValues.set(ni.utils.str.Str.create("boosterWorkerAddTime"), boosterWorkerAddTime);
            livingArea = ReadInt("living_area");
            intValues.set(ni.utils.str.Str.create("living_area"), livingArea);
            // The only ReadBool call. A value such as "True" or " false " parses, but "1" or "yes"
            // throws FormatException, which aborts the whole static constructor.
            showLevelGuides = ReadBool("ShowLevelGuides");
            boolValues.set(ni.utils.str.Str.create("ShowLevelGuides"), showLevelGuides);
            watercanonResult = ReadString("watercanonResult");
            stringValues.set(ni.utils.str.Str.create("watercanonResult"), watercanonResult);
            placeAudience = ReadInt("place_audience");
            intValues.set(ni.utils.str.Str.create("place_audience"), placeAudience);
            boosterWorkerAdd = ReadInt("booster_worker_add");
            intValues.set(ni.utils.str.Str.create("booster_worker_add"), boosterWorkerAdd);
            stageFame = ReadInt("stage_fame");
            intValues.set(ni.utils.str.Str.create("stage_fame"), stageFame);
            chainsawCost = ReadString("chainsawCost");
            stringValues.set(ni.utils.str.Str.create("chainsawCost"), chainsawCost);
            lightningtrapResult = ReadString("lightningtrapResult");
            stringValues.set(ni.utils.str.Str.create("lightningtrapResult"), lightningtrapResult);
            helicopterLandingDistance = ReadFloat("helicopterLandingDistance");
            floatValues.set(ni.utils.str.Str.create("helicopterLandingDistance"), helicopterLandingDistance);
            shopItemCost0 = ReadInt("ShopItemCost_0");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_0"), shopItemCost0);
            shopNumberOfTabs = ReadInt("ShopNumberOfTabs");
            intValues.set(ni.utils.str.Str.create("ShopNumberOfTabs"), shopNumberOfTabs);
            shopItem0Coeff = ReadFloat("ShopItem0_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem0_Coeff"), shopItem0Coeff);
            boosterRunspeedTime = ReadInt("boosterRunspeedTime");
            intValues.set(ni.utils.str.Str.create("boosterRunspeedTime"), boosterRunspeedTime);
            boosterWorkerJobspeed = ReadFloat("booster_worker_jobspeed");
            floatValues.set(ni.utils.str.Str.create("booster_worker_jobspeed"), boosterWorkerJobspeed);
            kangarooSpeed = ReadFloat("KangarooSpeed");
            floatValues.set(ni.utils.str.Str.create("KangarooSpeed"), kangarooSpeed);
            shopItem5Coeff = ReadFloat("ShopItem5_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem5_Coeff"), shopItem5Coeff);
            biographyGroups5 = ReadInt("biographyGroups5");
            intValues.set(ni.utils.str.Str.create("biographyGroups5"), biographyGroups5);
            levelCompletedEventDelay = ReadInt("LevelCompletedEventDelay");
            intValues.set(ni.utils.str.Str.create("LevelCompletedEventDelay"), levelCompletedEventDelay);
            planeSpeed = ReadFloat("PlaneSpeed");
            floatValues.set(ni.utils.str.Str.create("PlaneSpeed"), planeSpeed);
            templeZeus = ReadInt("temple_zeus");
            intValues.set(ni.utils.str.Str.create("temple_zeus"), templeZeus);
            boosterWorkerRunspeedTime = ReadInt("boosterWorkerRunspeedTime");
            intValues.set(ni.utils.str.Str.create("boosterWorkerRunspeedTime"), boosterWorkerRunspeedTime);
            bearSpeed = ReadFloat("BearSpeed");
            floatValues.set(ni.utils.str.Str.create("BearSpeed"), bearSpeed);
            catSpeed = ReadFloat("CatSpeed");
            floatValues.set(ni.utils.str.Str.create("CatSpeed"), catSpeed);
            goodDogSpeed = ReadFloat("GoodDogSpeed");
            floatValues.set(ni.utils.str.Str.create("GoodDogSpeed"), goodDogSpeed);
            // The JSON key biographyAchieveIcon1_7 has an underscore between its two digits, and
            // the field name drops it. The same mapping holds for every biographyAchieveIcon pair
            // in this constructor.
            biographyAchieveIcon17 = ReadString("biographyAchieveIcon1_7");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon1_7"), biographyAchieveIcon17);
            boosterStoneAmuletVariable = ReadString("boosterStoneAmuletVariable");
            stringValues.set(ni.utils.str.Str.create("boosterStoneAmuletVariable"), boosterStoneAmuletVariable);
            biographyAchieveIcon16 = ReadString("biographyAchieveIcon1_6");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon1_6"), biographyAchieveIcon16);
            boosterJobspeed = ReadFloat("booster_jobspeed");
            floatValues.set(ni.utils.str.Str.create("booster_jobspeed"), boosterJobspeed);
            biographyAchieveIcon15 = ReadString("biographyAchieveIcon1_5");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon1_5"), biographyAchieveIcon15);
            helicopterAltitude = ReadFloat("helicopterAltitude");
            floatValues.set(ni.utils.str.Str.create("helicopterAltitude"), helicopterAltitude);
            biographyAchieveIcon14 = ReadString("biographyAchieveIcon1_4");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon1_4"), biographyAchieveIcon14);
            boosterBoatJobspeed = ReadFloat("booster_boat_jobspeed");
            floatValues.set(ni.utils.str.Str.create("booster_boat_jobspeed"), boosterBoatJobspeed);
            protectiveColumn2 = ReadInt("protective_column2");
            intValues.set(ni.utils.str.Str.create("protective_column2"), protectiveColumn2);
            biographyGroups6 = ReadInt("biographyGroups6");
            intValues.set(ni.utils.str.Str.create("biographyGroups6"), biographyGroups6);
            biographyAchieveIcon13 = ReadString("biographyAchieveIcon1_3");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon1_3"), biographyAchieveIcon13);
            watercanonCost = ReadString("watercanonCost");
            stringValues.set(ni.utils.str.Str.create("watercanonCost"), watercanonCost);
            pandaSpeed = ReadFloat("PandaSpeed");
            floatValues.set(ni.utils.str.Str.create("PandaSpeed"), pandaSpeed);
            biographyAchieveIcon12 = ReadString("biographyAchieveIcon1_2");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon1_2"), biographyAchieveIcon12);
            boosterRunspeed = ReadFloat("booster_runspeed");
            floatValues.set(ni.utils.str.Str.create("booster_runspeed"), boosterRunspeed);
            fbiFile4AllowedFromLevel = ReadInt("fbiFile4AllowedFromLevel");
            intValues.set(ni.utils.str.Str.create("fbiFile4AllowedFromLevel"), fbiFile4AllowedFromLevel);
            biographyAchieveIcon11 = ReadString("biographyAchieveIcon1_1");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon1_1"), biographyAchieveIcon11);
            characterSpeed = ReadFloat("CharacterSpeed");
            floatValues.set(ni.utils.str.Str.create("CharacterSpeed"), characterSpeed);
            protectiveColumn1 = ReadInt("protective_column1");
            intValues.set(ni.utils.str.Str.create("protective_column1"), protectiveColumn1);
            shopItemCost10 = ReadInt("ShopItemCost_10");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_10"), shopItemCost10);
            boatSpeed = ReadFloat("BoatSpeed");
            floatValues.set(ni.utils.str.Str.create("BoatSpeed"), boatSpeed);
            helicopterTakeOffTime = ReadFloat("helicopterTakeOffTime");
            floatValues.set(ni.utils.str.Str.create("helicopterTakeOffTime"), helicopterTakeOffTime);
            shopItemCost11 = ReadInt("ShopItemCost_11");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_11"), shopItemCost11);
            dogSpeed = ReadFloat("DogSpeed");
            floatValues.set(ni.utils.str.Str.create("DogSpeed"), dogSpeed);
            fbiFile1AllowedFromLevel = ReadInt("fbiFile1AllowedFromLevel");
            intValues.set(ni.utils.str.Str.create("fbiFile1AllowedFromLevel"), fbiFile1AllowedFromLevel);
            biographyGroups7 = ReadInt("biographyGroups7");
            intValues.set(ni.utils.str.Str.create("biographyGroups7"), biographyGroups7);
            fbiFile6AllowedFromLevel = ReadInt("fbiFile6AllowedFromLevel");
            intValues.set(ni.utils.str.Str.create("fbiFile6AllowedFromLevel"), fbiFile6AllowedFromLevel);
            bookAncestors = ReadInt("book_ancestors");
            intValues.set(ni.utils.str.Str.create("book_ancestors"), bookAncestors);
            shopItem6Coeff = ReadFloat("ShopItem6_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem6_Coeff"), shopItem6Coeff);
            boosterWoodAmuletIncValue = ReadInt("boosterWoodAmuletIncValue");
            intValues.set(ni.utils.str.Str.create("boosterWoodAmuletIncValue"), boosterWoodAmuletIncValue);
            medicSpeed = ReadFloat("MedicSpeed");
            floatValues.set(ni.utils.str.Str.create("MedicSpeed"), medicSpeed);
            shopItem9Coeff = ReadFloat("ShopItem9_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem9_Coeff"), shopItem9Coeff);
            boosterStoneAmuletIncValue = ReadInt("boosterStoneAmuletIncValue");
            intValues.set(ni.utils.str.Str.create("boosterStoneAmuletIncValue"), boosterStoneAmuletIncValue);
            risingStairs = ReadInt("rising_stairs");
            intValues.set(ni.utils.str.Str.create("rising_stairs"), risingStairs);
            timeoutBuildingIncome = ReadInt("TimeoutBuildingIncome");
            intValues.set(ni.utils.str.Str.create("TimeoutBuildingIncome"), timeoutBuildingIncome);
            biographyGroups3 = ReadInt("biographyGroups3");
            intValues.set(ni.utils.str.Str.create("biographyGroups3"), biographyGroups3);
            shopItemCost8 = ReadInt("ShopItemCost_8");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_8"), shopItemCost8);
            fbiFilesMinIndex = ReadInt("fbiFilesMinIndex");
            intValues.set(ni.utils.str.Str.create("fbiFilesMinIndex"), fbiFilesMinIndex);
            levelInfoPopupOffsetY = ReadFloat("levelInfoPopupOffsetY");
            floatValues.set(ni.utils.str.Str.create("levelInfoPopupOffsetY"), levelInfoPopupOffsetY);
            herasGarden = ReadInt("heras_garden");
            intValues.set(ni.utils.str.Str.create("heras_garden"), herasGarden);
            workerSpeed = ReadFloat("WorkerSpeed");
            floatValues.set(ni.utils.str.Str.create("WorkerSpeed"), workerSpeed);
            shopItem4Coeff = ReadFloat("ShopItem4_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem4_Coeff"), shopItem4Coeff);
            boosterHelicopterJobspeed = ReadFloat("booster_helicopter_jobspeed");
            floatValues.set(ni.utils.str.Str.create("booster_helicopter_jobspeed"), boosterHelicopterJobspeed);
            mapInfoPopupHideTimeout = ReadInt("mapInfoPopupHideTimeout");
            intValues.set(ni.utils.str.Str.create("mapInfoPopupHideTimeout"), mapInfoPopupHideTimeout);
            shopItemCost1 = ReadInt("ShopItemCost_1");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_1"), shopItemCost1);
            boosterWorkerJobspeedTime = ReadInt("boosterWorkerJobspeedTime");
            intValues.set(ni.utils.str.Str.create("boosterWorkerJobspeedTime"), boosterWorkerJobspeedTime);
            shopItemCost5 = ReadInt("ShopItemCost_5");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_5"), shopItemCost5);
            boosterProductionspeed = ReadFloat("booster_productionspeed");
            floatValues.set(ni.utils.str.Str.create("booster_productionspeed"), boosterProductionspeed);
            maxWorkerIconsToShow = ReadInt("maxWorkerIconsToShow");
            intValues.set(ni.utils.str.Str.create("maxWorkerIconsToShow"), maxWorkerIconsToShow);
            agentSpeed = ReadFloat("AgentSpeed");
            floatValues.set(ni.utils.str.Str.create("AgentSpeed"), agentSpeed);
            fbiFile5AllowedFromLevel = ReadInt("fbiFile5AllowedFromLevel");
            intValues.set(ni.utils.str.Str.create("fbiFile5AllowedFromLevel"), fbiFile5AllowedFromLevel);
            idolZeus = ReadInt("idol_zeus");
            intValues.set(ni.utils.str.Str.create("idol_zeus"), idolZeus);
            fbiFile2AllowedFromLevel = ReadInt("fbiFile2AllowedFromLevel");
            intValues.set(ni.utils.str.Str.create("fbiFile2AllowedFromLevel"), fbiFile2AllowedFromLevel);
            evidenceAvailableFromLevel = ReadInt("EvidenceAvailableFromLevel");
            intValues.set(ni.utils.str.Str.create("EvidenceAvailableFromLevel"), evidenceAvailableFromLevel);
            boosterVehicleJobspeed = ReadFloat("booster_vehicle_jobspeed");
            floatValues.set(ni.utils.str.Str.create("booster_vehicle_jobspeed"), boosterVehicleJobspeed);
            fbiFilesMaxIndex = ReadInt("fbiFilesMaxIndex");
            intValues.set(ni.utils.str.Str.create("fbiFilesMaxIndex"), fbiFilesMaxIndex);
            biographyAchieveIcon06 = ReadString("biographyAchieveIcon0_6");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon0_6"), biographyAchieveIcon06);
            biographyAchieveIcon07 = ReadString("biographyAchieveIcon0_7");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon0_7"), biographyAchieveIcon07);
            helicopterSpeed = ReadFloat("HelicopterSpeed");
            floatValues.set(ni.utils.str.Str.create("HelicopterSpeed"), helicopterSpeed);
            biographyAchieveIcon04 = ReadString("biographyAchieveIcon0_4");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon0_4"), biographyAchieveIcon04);
            shopItemCost4 = ReadInt("ShopItemCost_4");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_4"), shopItemCost4);
            biographyAchieveIcon05 = ReadString("biographyAchieveIcon0_5");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon0_5"), biographyAchieveIcon05);
            criminalTagsAmount = ReadInt("CriminalTagsAmount");
            intValues.set(ni.utils.str.Str.create("CriminalTagsAmount"), criminalTagsAmount);
            biographyAchieveIcon02 = ReadString("biographyAchieveIcon0_2");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon0_2"), biographyAchieveIcon02);
            biographyAchieveIcon03 = ReadString("biographyAchieveIcon0_3");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon0_3"), biographyAchieveIcon03);
            biographyFriends1 = ReadInt("biographyFriends1");
            intValues.set(ni.utils.str.Str.create("biographyFriends1"), biographyFriends1);
            personBiographyMinIndex = ReadInt("personBiographyMinIndex");
            intValues.set(ni.utils.str.Str.create("personBiographyMinIndex"), personBiographyMinIndex);
            // Read with ReadInt, not ReadFloat, so a text like "1.5" goes through the integer
            // TryParse, and the value is found only through GetInt.
            boosterHelicopterRunspeed = ReadInt("booster_helicopter_runspeed");
            intValues.set(ni.utils.str.Str.create("booster_helicopter_runspeed"), boosterHelicopterRunspeed);
            biographyFriends2 = ReadInt("biographyFriends2");
            intValues.set(ni.utils.str.Str.create("biographyFriends2"), biographyFriends2);
            personBiographyMaxIndex = ReadInt("personBiographyMaxIndex");
            intValues.set(ni.utils.str.Str.create("personBiographyMaxIndex"), personBiographyMaxIndex);
            biographyFriends3 = ReadInt("biographyFriends3");
            intValues.set(ni.utils.str.Str.create("biographyFriends3"), biographyFriends3);
            biographyAchieveIcon01 = ReadString("biographyAchieveIcon0_1");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon0_1"), biographyAchieveIcon01);
            fbiFile7AllowedFromLevel = ReadInt("fbiFile7AllowedFromLevel");
            intValues.set(ni.utils.str.Str.create("fbiFile7AllowedFromLevel"), fbiFile7AllowedFromLevel);
            biographyFriends4 = ReadInt("biographyFriends4");
            intValues.set(ni.utils.str.Str.create("biographyFriends4"), biographyFriends4);
            boosterProduceTime = ReadInt("boosterProduceTime");
            intValues.set(ni.utils.str.Str.create("boosterProduceTime"), boosterProduceTime);
            shopItem8Coeff = ReadFloat("ShopItem8_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem8_Coeff"), shopItem8Coeff);
            biographyFriends5 = ReadInt("biographyFriends5");
            intValues.set(ni.utils.str.Str.create("biographyFriends5"), biographyFriends5);
            buyWorkerTime = ReadInt("buyWorkerTime");
            intValues.set(ni.utils.str.Str.create("buyWorkerTime"), buyWorkerTime);
            evidencesAmount = ReadInt("EvidencesAmount");
            intValues.set(ni.utils.str.Str.create("EvidencesAmount"), evidencesAmount);
            biographyFriends6 = ReadInt("biographyFriends6");
            intValues.set(ni.utils.str.Str.create("biographyFriends6"), biographyFriends6);
            menuButtonInfoPopupHideTimeout = ReadInt("menuButtonInfoPopupHideTimeout");
            intValues.set(ni.utils.str.Str.create("menuButtonInfoPopupHideTimeout"), menuButtonInfoPopupHideTimeout);
            biographyFriends7 = ReadInt("biographyFriends7");
            intValues.set(ni.utils.str.Str.create("biographyFriends7"), biographyFriends7);
            bulldozerSpeed = ReadFloat("BulldozerSpeed");
            floatValues.set(ni.utils.str.Str.create("BulldozerSpeed"), bulldozerSpeed);
            dosimeterResult = ReadString("dosimeterResult");
            stringValues.set(ni.utils.str.Str.create("dosimeterResult"), dosimeterResult);
            shopItemCost7 = ReadInt("ShopItemCost_7");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_7"), shopItemCost7);
            boosterInfoPopupLifetime = ReadInt("boosterInfoPopupLifetime");
            intValues.set(ni.utils.str.Str.create("boosterInfoPopupLifetime"), boosterInfoPopupLifetime);
            biographyGroups2 = ReadInt("biographyGroups2");
            intValues.set(ni.utils.str.Str.create("biographyGroups2"), biographyGroups2);
            boosterStoneTime = ReadInt("boosterStoneTime");
            intValues.set(ni.utils.str.Str.create("boosterStoneTime"), boosterStoneTime);
            idolPower = ReadInt("idol_power");
            intValues.set(ni.utils.str.Str.create("idol_power"), idolPower);
            trainSpeed = ReadFloat("TrainSpeed");
            floatValues.set(ni.utils.str.Str.create("TrainSpeed"), trainSpeed);
            chainsawTargetRoles = ReadString("chainsawTargetRoles");
            stringValues.set(ni.utils.str.Str.create("chainsawTargetRoles"), chainsawTargetRoles);
            biographyGroups4 = ReadInt("biographyGroups4");
            intValues.set(ni.utils.str.Str.create("biographyGroups4"), biographyGroups4);
            policemanSpeed = ReadFloat("PolicemanSpeed");
            floatValues.set(ni.utils.str.Str.create("PolicemanSpeed"), policemanSpeed);
            dosimeterCost = ReadString("dosimeterCost");
            stringValues.set(ni.utils.str.Str.create("dosimeterCost"), dosimeterCost);
            biographyFollowers2 = ReadInt("biographyFollowers2");
            intValues.set(ni.utils.str.Str.create("biographyFollowers2"), biographyFollowers2);
            liftCabineSpeed = ReadFloat("LiftCabineSpeed");
            floatValues.set(ni.utils.str.Str.create("LiftCabineSpeed"), liftCabineSpeed);
            levelInfoPopupShowTimeout = ReadInt("levelInfoPopupShowTimeout");
            intValues.set(ni.utils.str.Str.create("levelInfoPopupShowTimeout"), levelInfoPopupShowTimeout);
            biographyFollowers3 = ReadInt("biographyFollowers3");
            intValues.set(ni.utils.str.Str.create("biographyFollowers3"), biographyFollowers3);
            boosterGatherTime = ReadInt("boosterGatherTime");
            intValues.set(ni.utils.str.Str.create("boosterGatherTime"), boosterGatherTime);
            shopItem3Coeff = ReadFloat("ShopItem3_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem3_Coeff"), shopItem3Coeff);
            helicopterLandingTime = ReadFloat("helicopterLandingTime");
            floatValues.set(ni.utils.str.Str.create("helicopterLandingTime"), helicopterLandingTime);
            biographyGroups1 = ReadInt("biographyGroups1");
            intValues.set(ni.utils.str.Str.create("biographyGroups1"), biographyGroups1);
            firemanSpeed = ReadFloat("FiremanSpeed");
            floatValues.set(ni.utils.str.Str.create("FiremanSpeed"), firemanSpeed);
            boosterWoodTime = ReadInt("boosterWoodTime");
            intValues.set(ni.utils.str.Str.create("boosterWoodTime"), boosterWoodTime);
            shopItemCost9 = ReadInt("ShopItemCost_9");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_9"), shopItemCost9);
            biographyFollowers1 = ReadInt("biographyFollowers1");
            intValues.set(ni.utils.str.Str.create("biographyFollowers1"), biographyFollowers1);
            biographyFollowers6 = ReadInt("biographyFollowers6");
            intValues.set(ni.utils.str.Str.create("biographyFollowers6"), biographyFollowers6);
            menuButtonInfoPopupShowTimeout = ReadInt("menuButtonInfoPopupShowTimeout");
            intValues.set(ni.utils.str.Str.create("menuButtonInfoPopupShowTimeout"), menuButtonInfoPopupShowTimeout);
            biographyFollowers7 = ReadInt("biographyFollowers7");
            intValues.set(ni.utils.str.Str.create("biographyFollowers7"), biographyFollowers7);
            boosterProductionspeedTime = ReadInt("boosterProductionspeedTime");
            intValues.set(ni.utils.str.Str.create("boosterProductionspeedTime"), boosterProductionspeedTime);
            boosterVehicleRunspeed = ReadFloat("booster_vehicle_runspeed");
            floatValues.set(ni.utils.str.Str.create("booster_vehicle_runspeed"), boosterVehicleRunspeed);
            biographyFollowers4 = ReadInt("biographyFollowers4");
            intValues.set(ni.utils.str.Str.create("biographyFollowers4"), biographyFollowers4);
            boosterWoodAmuletVariable = ReadString("boosterWoodAmuletVariable");
            stringValues.set(ni.utils.str.Str.create("boosterWoodAmuletVariable"), boosterWoodAmuletVariable);
            fbiFile3AllowedFromLevel = ReadInt("fbiFile3AllowedFromLevel");
            intValues.set(ni.utils.str.Str.create("fbiFile3AllowedFromLevel"), fbiFile3AllowedFromLevel);
            biographyFollowers5 = ReadInt("biographyFollowers5");
            intValues.set(ni.utils.str.Str.create("biographyFollowers5"), biographyFollowers5);
            shopItem1Coeff = ReadFloat("ShopItem1_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem1_Coeff"), shopItem1Coeff);
            boosterWorkerRunspeed = ReadFloat("booster_worker_runspeed");
            floatValues.set(ni.utils.str.Str.create("booster_worker_runspeed"), boosterWorkerRunspeed);
            helicopterStopEngineTime = ReadFloat("helicopterStopEngineTime");
            floatValues.set(ni.utils.str.Str.create("helicopterStopEngineTime"), helicopterStopEngineTime);
            boostersCount = ReadInt("boostersCount");
            intValues.set(ni.utils.str.Str.create("boostersCount"), boostersCount);
            boosterJobspeedTime = ReadInt("boosterJobspeedTime");
            intValues.set(ni.utils.str.Str.create("boosterJobspeedTime"), boosterJobspeedTime);
            shopItemCost6 = ReadInt("ShopItemCost_6");
            intValues.set(ni.utils.str.Str.create("ShopItemCost_6"), shopItemCost6);
            biographyAchieveIcon24 = ReadString("biographyAchieveIcon2_4");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon2_4"), biographyAchieveIcon24);
            biographyAchieveIcon25 = ReadString("biographyAchieveIcon2_5");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon2_5"), biographyAchieveIcon25);
            biographyAchieveIcon26 = ReadString("biographyAchieveIcon2_6");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon2_6"), biographyAchieveIcon26);
            levelInfoPopupHideTimeout = ReadInt("levelInfoPopupHideTimeout");
            intValues.set(ni.utils.str.Str.create("levelInfoPopupHideTimeout"), levelInfoPopupHideTimeout);
            biographyAchieveIcon27 = ReadString("biographyAchieveIcon2_7");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon2_7"), biographyAchieveIcon27);
            fireEternity = ReadInt("fire_eternity");
            intValues.set(ni.utils.str.Str.create("fire_eternity"), fireEternity);
            workerIdleTimeAfterJob = ReadInt("WorkerIdleTimeAfterJob");
            intValues.set(ni.utils.str.Str.create("WorkerIdleTimeAfterJob"), workerIdleTimeAfterJob);
            // Read as an int, so this offset lands in intValues, while levelInfoPopupOffsetY was
            // stored in floatValues.
            mapInfoPopupOffsetY = ReadInt("mapInfoPopupOffsetY");
            intValues.set(ni.utils.str.Str.create("mapInfoPopupOffsetY"), mapInfoPopupOffsetY);
            mapInfoPopupShowTimeout = ReadInt("mapInfoPopupShowTimeout");
            intValues.set(ni.utils.str.Str.create("mapInfoPopupShowTimeout"), mapInfoPopupShowTimeout);
            // The key comment is treated as an ordinary string setting. If it is missing, the
            // field and its table entry are null.
            comment = ReadString("comment");
            stringValues.set(ni.utils.str.Str.create("comment"), comment);
            biographyAchieveIcon21 = ReadString("biographyAchieveIcon2_1");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon2_1"), biographyAchieveIcon21);
            shopItem10Coeff = ReadFloat("ShopItem10_Coeff");
            floatValues.set(ni.utils.str.Str.create("ShopItem10_Coeff"), shopItem10Coeff);
            biographyAchieveIcon22 = ReadString("biographyAchieveIcon2_2");
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon2_2"), biographyAchieveIcon22);
            biographyAchieveIcon23 = ReadString("biographyAchieveIcon2_3");
            // This is the last table write. After this line no code in the class writes to any
            // field or table, so later reads always see the same values.
            stringValues.set(ni.utils.str.Str.create("biographyAchieveIcon2_3"), biographyAchieveIcon23);
        }
        /// <summary>
        /// Looks up the node for key in the shared serializer and converts its text to an int. A
        /// missing node or a null Value yields 0, which callers cannot tell apart from an explicit
        /// 0 in the file.
        /// </summary>
        private static int ReadInt(string key)
        {
            ni.utils.json.JSONNode node = serializer.getJSONNode(key);
            // Guards both a key absent from the file and a node without a text value before the
            // text is handed to the parser.
            if (node == null || node.Value == null) return (0);
            int result;
            // The boolean success flag from TryParse is discarded. On text that does not parse,
            // the returned number is whatever TryParse leaves in result, and no exception is
            // raised here.
            ni.utils.math.NIMathUtils.TryParse(node.Value, out result);
            return (result);
        }
        /// <summary>
        /// Same flow as ReadInt but for float. A missing node or a null Value gives 0.0F, and the
        /// text is converted by the float overload of NIMathUtils.TryParse.
        /// </summary>
        private static float ReadFloat(string key)
        {
            ni.utils.json.JSONNode node = serializer.getJSONNode(key);
            if (node == null || node.Value == null) return (0.0F);
            float result;
            // As in ReadInt, the success flag is ignored, so a bad number does not stop class
            // initialisation; the result is whatever the out parameter receives.
            ni.utils.math.NIMathUtils.TryParse(node.Value, out result);
            return (result);
        }
        /// <summary>
        /// Converts the node text with bool.Parse after lowercasing it. Unlike the numeric readers,
        /// bad text throws, and a missing node or a null Value gives false.
        /// </summary>
        private static bool ReadBool(string key)
        {
            ni.utils.json.JSONNode node = serializer.getJSONNode(key);
            // bool.Parse already ignores case and surrounding whitespace, so "TRUE" and "true"
            // both give true. Any other word throws FormatException inside the static constructor.
            if (node == null || node.Value == null) return (false); else return (bool.Parse(node.Value.ToLower()));
        }
        /// <summary>
        /// Wraps the node text in a new Str. A missing node or a null Value yields null, so callers
        /// of string settings must allow for a null result.
        /// </summary>
        private static ni.utils.str.Str ReadString(string key)
        {
            ni.utils.json.JSONNode node = serializer.getJSONNode(key);
            // Only a null Value is mapped to null. Any text that is present, even empty text, is
            // passed on to Str.create.
            if (node == null || node.Value == null) return (null); else return (ni.utils.str.Str.create(node.Value));
        }
        
        /// <summary>
        /// Convenience form of LookupInt: it wraps the plain string in a new Str on each call, then
        /// searches intValues. The key must be the JSON spelling, such as ShopItemCost_3.
        /// </summary>
        public static int GetInt(string key)
        {
            return (LookupInt(ni.utils.str.Str.create(key)));
        }
        
        /// <summary>
        /// Searches intValues with the given Str. The Str is a different instance from the one
        /// stored by the constructor, so a match depends on how KeyedMap compares Str keys. Only
        /// keys read with ReadInt are present.
        /// </summary>
        public static int LookupInt(ni.utils.str.Str key)
        {
            return (intValues.get(key));
        }
        
        /// <summary>
        /// Builds a new Str from key on every call and passes it to LookupFloat. A key read as an
        /// int, such as booster_helicopter_runspeed, is not in the float table.
        /// </summary>
        public static float GetFloat(string key)
        {
            return (LookupFloat(ni.utils.str.Str.create(key)));
        }
        
        /// <summary>
        /// Returns the floatValues entry for key. Entries exist only for keys the constructor read
        /// with ReadFloat.
        /// </summary>
        public static float LookupFloat(ni.utils.str.Str key)
        {
            return (floatValues.get(key));
        }
        
        /// <summary>
        /// Wraps key in a new Str and calls LookupBool. ShowLevelGuides is the only key the table
        /// holds.
        /// </summary>
        public static bool GetBool(string key)
        {
            return (LookupBool(ni.utils.str.Str.create(key)));
        }
        
        /// <summary>
        /// Returns the boolValues entry for key. The table holds the single ShowLevelGuides value,
        /// false if that key was missing from the file.
        /// </summary>
        public static bool LookupBool(ni.utils.str.Str key)
        {
            return (boolValues.get(key));
        }
        
        /// <summary>
        /// Wraps key in a new Str and calls LookupString. The result can be null when the
        /// constructor found no node for that key.
        /// </summary>
        public static ni.utils.str.Str GetString(string key)
        {
            return (LookupString(ni.utils.str.Str.create(key)));
        }
        
        /// <summary>
        /// Returns the stringValues entry for key. A stored entry may itself be null, because
        /// ReadString yields null for missing keys.
        /// </summary>
        public static ni.utils.str.Str LookupString(ni.utils.str.Str key)
        {
            return (stringValues.get(key));
        }
        
        /// <summary>
        /// From here on, each accessor returns the readonly field filled in the constructor, with
        /// no lookup or parsing. The value equals the table entry under the field's JSON key.
        /// </summary>
        public static int LevelInfoPopupUpdateTime()
        {
            return (levelInfoPopupUpdateTime);
        }
        
        /// <summary>
        /// Returns the text from the JSON key WorkerMAName, or null if that key was absent from the
        /// file.
        /// </summary>
        public static ni.utils.str.Str WorkerMaName()
        {
            return workerMaName;
        }
        
        public static int BoosterVerticalProgressbarTime()
        {
            return (boosterVerticalProgressbarTime);
        }
        
        public static float CraneSpeed()
        {
            return craneSpeed;
        }
        
        public static int NewbieMode3StarsExtraTime()
        {
            return (newbieMode3StarsExtraTime);
        }
        
        public static float AchieveTooltipOffsetY()
        {
            return achieveTooltipOffsetY;
        }
        
        /// <summary>
        /// Returns the number read from the key ShopItemCost_3, the same value
        /// GetInt("ShopItemCost_3") finds. The result is 0 if the key was missing or had a null
        /// value.
        /// </summary>
        public static int ShopItemCost3()
        {
            return (shopItemCost3);
        }
        
        public static float BoosterBoatRunspeed()
        {
            return boosterBoatRunspeed;
        }
        
        /// <summary>
        /// Returns the float from ShopItem11_Coeff. The accessor name omits the underscore that the
        /// key uses, and the result is 0.0F if the key was missing.
        /// </summary>
        public static float ShopItem11Coeff()
        {
            return shopItem11Coeff;
        }
        
        /// <summary>
        /// Returns chainsawResult as raw Str text. It is null if the key was missing, and no
        /// parsing is done.
        /// </summary>
        public static ni.utils.str.Str ChainsawResult()
        {
            return chainsawResult;
        }
        
        public static float ShopItem2Coeff()
        {
            return shopItem2Coeff;
        }
        
        public static int ShopItemCost2()
        {
            return (shopItemCost2);
        }
        
        public static int ShopItemsOnPage()
        {
            return (shopItemsOnPage);
        }
        
        public static int ShopAvailableFromLevel()
        {
            return (shopAvailableFromLevel);
        }
        
        public static float HelicopterRunEngineTime()
        {
            return helicopterRunEngineTime;
        }
        
        /// <summary>
        /// Returns the lightningtrapCost text as read. It is a Str rather than a number, and null
        /// when the key was absent.
        /// </summary>
        public static ni.utils.str.Str LightningtrapCost()
        {
            return lightningtrapCost;
        }
        
        public static float ShopItem7Coeff()
        {
            return shopItem7Coeff;
        }
        
        public static int TimeToShowAchieveFoundPopup()
        {
            return (timeToShowAchieveFoundPopup);
        }
        
        public static int BoosterWorkerAddTime()
        {
            return (boosterWorkerAddTime);
        }
        
        public static int LivingArea()
        {
            return (livingArea);
        }
        
        /// <summary>
        /// Returns the single bool setting. It is false when ShowLevelGuides is missing or has a
        /// null value; if it is present but not true or false, the class never finishes
        /// initialising.
        /// </summary>
        public static bool ShowLevelGuides()
        {
            return (showLevelGuides);
        }
        
        public static ni.utils.str.Str WatercanonResult()
        {
            return watercanonResult;
        }
        
        public static int PlaceAudience()
        {
            return (placeAudience);
        }
        
        public static int BoosterWorkerAdd()
        {
            return (boosterWorkerAdd);
        }
        
        public static int StageFame()
        {
            return (stageFame);
        }
        
        public static ni.utils.str.Str ChainsawCost()
        {
            return chainsawCost;
        }
        
        public static ni.utils.str.Str LightningtrapResult()
        {
            return lightningtrapResult;
        }
        
        public static float HelicopterLandingDistance()
        {
            return helicopterLandingDistance;
        }
        
        /// <summary>
        /// Returns the int read from ShopItemCost_0. Like the other shop costs, the result is 0 if
        /// the key was missing.
        /// </summary>
        public static int ShopItemCost0()
        {
            return (shopItemCost0);
        }
        
        public static int ShopNumberOfTabs()
        {
            return (shopNumberOfTabs);
        }
        
        public static float ShopItem0Coeff()
        {
            return shopItem0Coeff;
        }
        
        public static int BoosterRunspeedTime()
        {
            return (boosterRunspeedTime);
        }
        
        public static float BoosterWorkerJobspeed()
        {
            return boosterWorkerJobspeed;
        }
        
        public static float KangarooSpeed()
        {
            return kangarooSpeed;
        }
        
        public static float ShopItem5Coeff()
        {
            return shopItem5Coeff;
        }
        
        public static int BiographyGroups5()
        {
            return (biographyGroups5);
        }
        
        public static int LevelCompletedEventDelay()
        {
            return (levelCompletedEventDelay);
        }
        
        public static float PlaneSpeed()
        {
            return planeSpeed;
        }
        
        public static int TempleZeus()
        {
            return (templeZeus);
        }
        
        public static int BoosterWorkerRunspeedTime()
        {
            return (boosterWorkerRunspeedTime);
        }
        
        public static float BearSpeed()
        {
            return bearSpeed;
        }
        
        public static float CatSpeed()
        {
            return catSpeed;
        }
        
        public static float GoodDogSpeed()
        {
            return goodDogSpeed;
        }
        
        /// <summary>
        /// Returns the text from the key biographyAchieveIcon1_7, or null. The digits 17 in the
        /// name map to 1_7 in the key.
        /// </summary>
        public static ni.utils.str.Str BiographyAchieveIcon17()
        {
            return biographyAchieveIcon17;
        }
        
        public static ni.utils.str.Str BoosterStoneAmuletVariable()
        {
            return boosterStoneAmuletVariable;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon16()
        {
            return biographyAchieveIcon16;
        }
        
        public static float BoosterJobspeed()
        {
            return boosterJobspeed;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon15()
        {
            return biographyAchieveIcon15;
        }
        
        public static float HelicopterAltitude()
        {
            return helicopterAltitude;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon14()
        {
            return biographyAchieveIcon14;
        }
        
        public static float BoosterBoatJobspeed()
        {
            return boosterBoatJobspeed;
        }
        
        public static int ProtectiveColumn2()
        {
            return (protectiveColumn2);
        }
        
        public static int BiographyGroups6()
        {
            return (biographyGroups6);
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon13()
        {
            return biographyAchieveIcon13;
        }
        
        public static ni.utils.str.Str WatercanonCost()
        {
            return watercanonCost;
        }
        
        public static float PandaSpeed()
        {
            return pandaSpeed;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon12()
        {
            return biographyAchieveIcon12;
        }
        
        public static float BoosterRunspeed()
        {
            return boosterRunspeed;
        }
        
        public static int FbiFile4AllowedFromLevel()
        {
            return (fbiFile4AllowedFromLevel);
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon11()
        {
            return biographyAchieveIcon11;
        }
        
        public static float CharacterSpeed()
        {
            return characterSpeed;
        }
        
        public static int ProtectiveColumn1()
        {
            return (protectiveColumn1);
        }
        
        /// <summary>
        /// Returns the int from ShopItemCost_10. The two-digit index maps straight to the key
        /// suffix _10.
        /// </summary>
        public static int ShopItemCost10()
        {
            return (shopItemCost10);
        }
        
        public static float BoatSpeed()
        {
            return boatSpeed;
        }
        
        public static float HelicopterTakeOffTime()
        {
            return helicopterTakeOffTime;
        }
        
        public static int ShopItemCost11()
        {
            return (shopItemCost11);
        }
        
        public static float DogSpeed()
        {
            return dogSpeed;
        }
        
        public static int FbiFile1AllowedFromLevel()
        {
            return (fbiFile1AllowedFromLevel);
        }
        
        public static int BiographyGroups7()
        {
            return (biographyGroups7);
        }
        
        public static int FbiFile6AllowedFromLevel()
        {
            return (fbiFile6AllowedFromLevel);
        }
        
        public static int BookAncestors()
        {
            return (bookAncestors);
        }
        
        public static float ShopItem6Coeff()
        {
            return shopItem6Coeff;
        }
        
        public static int BoosterWoodAmuletIncValue()
        {
            return (boosterWoodAmuletIncValue);
        }
        
        public static float MedicSpeed()
        {
            return medicSpeed;
        }
        
        public static float ShopItem9Coeff()
        {
            return shopItem9Coeff;
        }
        
        public static int BoosterStoneAmuletIncValue()
        {
            return (boosterStoneAmuletIncValue);
        }
        
        public static int RisingStairs()
        {
            return (risingStairs);
        }
        
        public static int TimeoutBuildingIncome()
        {
            return (timeoutBuildingIncome);
        }
        
        public static int BiographyGroups3()
        {
            return (biographyGroups3);
        }
        
        public static int ShopItemCost8()
        {
            return (shopItemCost8);
        }
        
        /// <summary>
        /// Returns the int from fbiFilesMinIndex, or 0 when that key was missing. This class does
        /// not check it against fbiFilesMaxIndex.
        /// </summary>
        public static int FbiFilesMinIndex()
        {
            return (fbiFilesMinIndex);
        }
        
        public static float LevelInfoPopupOffsetY()
        {
            return levelInfoPopupOffsetY;
        }
        
        public static int HerasGarden()
        {
            return (herasGarden);
        }
        
        public static float WorkerSpeed()
        {
            return workerSpeed;
        }
        
        public static float ShopItem4Coeff()
        {
            return shopItem4Coeff;
        }
        
        public static float BoosterHelicopterJobspeed()
        {
            return boosterHelicopterJobspeed;
        }
        
        public static int MapInfoPopupHideTimeout()
        {
            return (mapInfoPopupHideTimeout);
        }
        
        public static int ShopItemCost1()
        {
            return (shopItemCost1);
        }
        
        public static int BoosterWorkerJobspeedTime()
        {
            return (boosterWorkerJobspeedTime);
        }
        
        public static int ShopItemCost5()
        {
            return (shopItemCost5);
        }
        
        public static float BoosterProductionspeed()
        {
            return boosterProductionspeed;
        }
        
        public static int MaxWorkerIconsToShow()
        {
            return (maxWorkerIconsToShow);
        }
        
        public static float AgentSpeed()
        {
            return agentSpeed;
        }
        
        public static int FbiFile5AllowedFromLevel()
        {
            return (fbiFile5AllowedFromLevel);
        }
        
        public static int IdolZeus()
        {
            return (idolZeus);
        }
        
        public static int FbiFile2AllowedFromLevel()
        {
            return (fbiFile2AllowedFromLevel);
        }
        
        public static int EvidenceAvailableFromLevel()
        {
            return (evidenceAvailableFromLevel);
        }
        
        public static float BoosterVehicleJobspeed()
        {
            return boosterVehicleJobspeed;
        }
        
        /// <summary>
        /// Returns the int from fbiFilesMaxIndex, or 0 when missing. Nothing here checks that it is
        /// at least fbiFilesMinIndex.
        /// </summary>
        public static int FbiFilesMaxIndex()
        {
            return (fbiFilesMaxIndex);
        }
        
        /// <summary>
        /// Returns the text from the key biographyAchieveIcon0_6, or null. The leading 0 in the
        /// name is the first digit of the key, not padding.
        /// </summary>
        public static ni.utils.str.Str BiographyAchieveIcon06()
        {
            return biographyAchieveIcon06;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon07()
        {
            return biographyAchieveIcon07;
        }
        
        public static float HelicopterSpeed()
        {
            return helicopterSpeed;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon04()
        {
            return biographyAchieveIcon04;
        }
        
        public static int ShopItemCost4()
        {
            return (shopItemCost4);
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon05()
        {
            return biographyAchieveIcon05;
        }
        
        public static int CriminalTagsAmount()
        {
            return (criminalTagsAmount);
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon02()
        {
            return biographyAchieveIcon02;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon03()
        {
            return biographyAchieveIcon03;
        }
        
        public static int BiographyFriends1()
        {
            return (biographyFriends1);
        }
        
        /// <summary>
        /// Returns the int from personBiographyMinIndex, or 0 if the key was missing. It is read
        /// independently of personBiographyMaxIndex.
        /// </summary>
        public static int PersonBiographyMinIndex()
        {
            return (personBiographyMinIndex);
        }
        
        /// <summary>
        /// Returns int, unlike BoosterRunspeed, BoosterBoatRunspeed and the other runspeed
        /// accessors, which return float. The constructor reads booster_helicopter_runspeed with
        /// ReadInt, so the value is found through GetInt, not GetFloat.
        /// </summary>
        public static int BoosterHelicopterRunspeed()
        {
            return (boosterHelicopterRunspeed);
        }
        
        public static int BiographyFriends2()
        {
            return (biographyFriends2);
        }
        
        public static int PersonBiographyMaxIndex()
        {
            return (personBiographyMaxIndex);
        }
        
        public static int BiographyFriends3()
        {
            return (biographyFriends3);
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon01()
        {
            return biographyAchieveIcon01;
        }
        
        public static int FbiFile7AllowedFromLevel()
        {
            return (fbiFile7AllowedFromLevel);
        }
        
        public static int BiographyFriends4()
        {
            return (biographyFriends4);
        }
        
        public static int BoosterProduceTime()
        {
            return (boosterProduceTime);
        }
        
        public static float ShopItem8Coeff()
        {
            return shopItem8Coeff;
        }
        
        public static int BiographyFriends5()
        {
            return (biographyFriends5);
        }
        
        public static int BuyWorkerTime()
        {
            return (buyWorkerTime);
        }
        
        public static int EvidencesAmount()
        {
            return (evidencesAmount);
        }
        
        public static int BiographyFriends6()
        {
            return (biographyFriends6);
        }
        
        public static int MenuButtonInfoPopupHideTimeout()
        {
            return (menuButtonInfoPopupHideTimeout);
        }
        
        public static int BiographyFriends7()
        {
            return (biographyFriends7);
        }
        
        public static float BulldozerSpeed()
        {
            return bulldozerSpeed;
        }
        
        /// <summary>
        /// Returns dosimeterResult text as read, or null when absent. No numeric conversion takes
        /// place.
        /// </summary>
        public static ni.utils.str.Str DosimeterResult()
        {
            return dosimeterResult;
        }
        
        public static int ShopItemCost7()
        {
            return (shopItemCost7);
        }
        
        public static int BoosterInfoPopupLifetime()
        {
            return (boosterInfoPopupLifetime);
        }
        
        public static int BiographyGroups2()
        {
            return (biographyGroups2);
        }
        
        public static int BoosterStoneTime()
        {
            return (boosterStoneTime);
        }
        
        public static int IdolPower()
        {
            return (idolPower);
        }
        
        public static float TrainSpeed()
        {
            return trainSpeed;
        }
        
        public static ni.utils.str.Str ChainsawTargetRoles()
        {
            return chainsawTargetRoles;
        }
        
        public static int BiographyGroups4()
        {
            return (biographyGroups4);
        }
        
        public static float PolicemanSpeed()
        {
            return policemanSpeed;
        }
        
        /// <summary>
        /// Returns dosimeterCost as text, not as a number. It is null when the key was missing from
        /// the file.
        /// </summary>
        public static ni.utils.str.Str DosimeterCost()
        {
            return dosimeterCost;
        }
        
        public static int BiographyFollowers2()
        {
            return (biographyFollowers2);
        }
        
        public static float LiftCabineSpeed()
        {
            return liftCabineSpeed;
        }
        
        public static int LevelInfoPopupShowTimeout()
        {
            return (levelInfoPopupShowTimeout);
        }
        
        public static int BiographyFollowers3()
        {
            return (biographyFollowers3);
        }
        
        public static int BoosterGatherTime()
        {
            return (boosterGatherTime);
        }
        
        public static float ShopItem3Coeff()
        {
            return shopItem3Coeff;
        }
        
        public static float HelicopterLandingTime()
        {
            return helicopterLandingTime;
        }
        
        public static int BiographyGroups1()
        {
            return (biographyGroups1);
        }
        
        public static float FiremanSpeed()
        {
            return firemanSpeed;
        }
        
        public static int BoosterWoodTime()
        {
            return (boosterWoodTime);
        }
        
        public static int ShopItemCost9()
        {
            return (shopItemCost9);
        }
        
        public static int BiographyFollowers1()
        {
            return (biographyFollowers1);
        }
        
        public static int BiographyFollowers6()
        {
            return (biographyFollowers6);
        }
        
        public static int MenuButtonInfoPopupShowTimeout()
        {
            return (menuButtonInfoPopupShowTimeout);
        }
        
        public static int BiographyFollowers7()
        {
            return (biographyFollowers7);
        }
        
        public static int BoosterProductionspeedTime()
        {
            return (boosterProductionspeedTime);
        }
        
        public static float BoosterVehicleRunspeed()
        {
            return boosterVehicleRunspeed;
        }
        
        public static int BiographyFollowers4()
        {
            return (biographyFollowers4);
        }
        
        public static ni.utils.str.Str BoosterWoodAmuletVariable()
        {
            return boosterWoodAmuletVariable;
        }
        
        public static int FbiFile3AllowedFromLevel()
        {
            return (fbiFile3AllowedFromLevel);
        }
        
        public static int BiographyFollowers5()
        {
            return (biographyFollowers5);
        }
        
        public static float ShopItem1Coeff()
        {
            return shopItem1Coeff;
        }
        
        public static float BoosterWorkerRunspeed()
        {
            return boosterWorkerRunspeed;
        }
        
        public static float HelicopterStopEngineTime()
        {
            return helicopterStopEngineTime;
        }
        
        /// <summary>
        /// Returns the int from boostersCount, or 0 if the key was missing. The parse success flag
        /// is not kept, so a value that fails to parse is not reported.
        /// </summary>
        public static int BoostersCount()
        {
            return (boostersCount);
        }
        
        public static int BoosterJobspeedTime()
        {
            return (boosterJobspeedTime);
        }
        
        public static int ShopItemCost6()
        {
            return (shopItemCost6);
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon24()
        {
            return biographyAchieveIcon24;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon25()
        {
            return biographyAchieveIcon25;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon26()
        {
            return biographyAchieveIcon26;
        }
        
        public static int LevelInfoPopupHideTimeout()
        {
            return (levelInfoPopupHideTimeout);
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon27()
        {
            return biographyAchieveIcon27;
        }
        
        public static int FireEternity()
        {
            return (fireEternity);
        }
        
        public static int WorkerIdleTimeAfterJob()
        {
            return (workerIdleTimeAfterJob);
        }
        
        /// <summary>
        /// Returns an int offset, unlike LevelInfoPopupOffsetY and AchieveTooltipOffsetY, which
        /// return float. It is read with ReadInt from mapInfoPopupOffsetY.
        /// </summary>
        public static int MapInfoPopupOffsetY()
        {
            return (mapInfoPopupOffsetY);
        }
        
        public static int MapInfoPopupShowTimeout()
        {
            return (mapInfoPopupShowTimeout);
        }
        
        /// <summary>
        /// Returns the text of the JSON key comment, or null. It is stored and served like every
        /// other string setting.
        /// </summary>
        public static ni.utils.str.Str Comment()
        {
            return comment;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon21()
        {
            return biographyAchieveIcon21;
        }
        
        public static float ShopItem10Coeff()
        {
            return shopItem10Coeff;
        }
        
        public static ni.utils.str.Str BiographyAchieveIcon22()
        {
            return biographyAchieveIcon22;
        }
        
        /// <summary>
        /// Returns the text from the key biographyAchieveIcon2_3, or null if that key was absent.
        /// It is the last of the per-setting accessors.
        /// </summary>
        public static ni.utils.str.Str BiographyAchieveIcon23()
        {
            return biographyAchieveIcon23;
        }
    }
}
