/*
 * Names the JSON fields for a pet's emotions, worn items, tints and shop categories. The Backpack
 * slot keys and the Categories keys are the same strings, and both use the singular "shoe".
 */
namespace Utils {
	public static class JsonKeys {
		public static class Emotions {
			public const string HAPPINESS = "happiness";
			public const string HUNGRINESS = "hungriness";
			public const string CLEANLINESS = "cleanliness";
			public const string SLEEPINESS = "sleepiness";
		}

		public static class Backpack {
			public const string HAT = "hat";
			public const string TOP = "top";
			public const string BOTTOM = "bottom";
			public const string SHOES = "shoe";
			public const string TINT = "tint";
		}

		public static class Tint {
			public const string MAIN = "main";
			public const string ALT = "alt";
		}

		public static class Categories {
			public const string HATS = "hat";
			public const string TOPS = "top";
			public const string BOTTOMS = "bottom";
			public const string SHOES = "shoe";
		}
	}
}
