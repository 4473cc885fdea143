/*
 * Holds one fixed version label as a string constant.
 */
namespace Utils {
	public static class Builder {
		public const string versionString = "Version 1.0.0";
	}
}
