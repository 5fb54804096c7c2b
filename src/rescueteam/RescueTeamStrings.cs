/*
 * Each field is interned once, when the class is first used. Because Str pools by text, each field
 * is the same instance that Str.create gives anywhere else for that text, so code can compare
 * against it with ==.
 */
using ni.utils.str;

namespace rescueteam
{
	/// <summary>
	/// The game's own names; each holds the text after "str_".
	/// </summary>
	public static class RescueTeamStrings
	{
		/// <summary>
		/// The match is by exact text, case included, so "arrivedactorscount" would be a separate
		/// instance.
		/// </summary>
		public static readonly Str str_arrivedActorsCount = Str.create("arrivedActorsCount");
		/// <summary>The animator of a worker's head over its base.</summary>
		public static readonly Str str_baseheadicon = Str.create("baseheadicon");
		public static readonly Str str_boat = Str.create("boat");
		public static readonly Str str_bone = Str.create("bone");
		/// <summary>
		/// Several names come in pairs of a word and the word plus "Production" (bone, food, fuel,
		/// money, wood). These are different texts and so different instances.
		/// </summary>
		public static readonly Str str_boneProduction = Str.create("boneProduction");
		public static readonly Str str_boosterUpgradeProduction = Str.create("boosterUpgradeProduction");
		public static readonly Str str_building = Str.create("building");
		public static readonly Str str_buildingplace = Str.create("buildingplace");
		public static readonly Str str_bulldozer = Str.create("bulldozer");
		public static readonly Str str_canGoHome = Str.create("canGoHome");
		public static readonly Str str_catfirstaidkit = Str.create("catfirstaidkit");
		public static readonly Str str_chainsaw = Str.create("chainsaw");
		public static readonly Str str_cranemachine = Str.create("cranemachine");
		public static readonly Str str_dog = Str.create("dog");
		public static readonly Str str_dogfirstaidkit = Str.create("dogfirstaidkit");
		public static readonly Str str_expert = Str.create("expert");
		public static readonly Str str_fireman = Str.create("fireman");
		public static readonly Str str_food = Str.create("food");
		public static readonly Str str_foodProduction = Str.create("foodProduction");
		public static readonly Str str_fuel = Str.create("fuel");
		public static readonly Str str_fuelProduction = Str.create("fuelProduction");
		public static readonly Str str_gatherItem = Str.create("gatherItem");
		/// <summary>
		/// "heli" and "helicopter" are different texts, so these two fields are never equal under
		/// ==.
		/// </summary>
		public static readonly Str str_heli = Str.create("heli");
		public static readonly Str str_helicopter = Str.create("helicopter");
		public static readonly Str str_helicopterOutOfScreen = Str.create("helicopterOutOfScreen");
		/// <summary>
		/// The digit is part of the text, so "helipad1" matches only that exact name.
		/// </summary>
		public static readonly Str str_helipad1 = Str.create("helipad1");
		public static readonly Str str_item = Str.create("item");
		public static readonly Str str_lastShopPoints = Str.create("lastShopPoints");
		public static readonly Str str_liftcabine = Str.create("liftcabine");
		public static readonly Str str_luggage = Str.create("luggage");
		public static readonly Str str_medic = Str.create("medic");
		public static readonly Str str_money = Str.create("money");
		public static readonly Str str_moneyProduction = Str.create("moneyProduction");
		public static readonly Str str_newbie = Str.create("newbie");
		public static readonly Str str_petHeal = Str.create("petHeal");
		public static readonly Str str_plane = Str.create("plane");
		public static readonly Str str_policeman = Str.create("policeman");
		public static readonly Str str_relax = Str.create("relax");
		public static readonly Str str_rescuebase = Str.create("rescuebase");
		public static readonly Str str_sandwirl = Str.create("sandwirl");
		public static readonly Str str_sculpture = Str.create("sculpture");
		public static readonly Str str_train = Str.create("train");
		public static readonly Str str_transport = Str.create("transport");
		public static readonly Str str_wood = Str.create("wood");
		public static readonly Str str_woodProduction = Str.create("woodProduction");
		/// <summary>
		/// As with every field here, changing the text changes which pooled instance the field
		/// matches.
		/// </summary>
		public static readonly Str str_work8 = Str.create("work8");
	}
}
