using System;

namespace Utils {
	public static class StringUtils{
		public static String Capitalize(this String input){
			// Null or empty input throws; only the first character changes.
			if(String.IsNullOrEmpty(input))
				throw new ArgumentException("Cannot capitalize string: "+input);
			return input[0].ToString().ToUpper() + input.Substring(1);
		}

		// Takes the spots int and returns the string representation. E.g. 
		// input(1) => str '1st'
		// input(3) => str '3rd'
		// input(11) => str '11th'
		public static String FormatPosition(int position){
			String ending = "th";
			// Endings 11 to 13 always take "th": 12 gives "12th" and 112 gives "112th", but 22
			// gives "22nd".
			int lastTwo = position % 100;
			if(lastTwo < 11 || lastTwo > 13){
				int place = position % 10;
				switch(place){
					case 1: ending = "st"; break;
					case 2: ending = "nd"; break;
					case 3: ending = "rd"; break;
				}
			}
			return position.ToString()+ending;
		}
	}
}
