namespace Utils {
	/// <summary>
	/// The mood names, which also name the mood icon and title sprites.
	/// </summary>
	public static class Moods {
		public const string MISERABLE = "miserable";
		public const string STINKY = "stinky";
		public const string HUNGRY = "hungry";
		public const string STARVING = "starving";
		public const string BORED = "bored";
		public const string EXCITED = "excited";
		public const string ENERGETIC = "energetic";
		public const string SAD = "sad";
		public const string SLEEPY = "sleepy";
		public const string CONTENT = "content";
		public const string HAPPY = "happy";
		public const string ASLEEP = "asleep";
	}
}
