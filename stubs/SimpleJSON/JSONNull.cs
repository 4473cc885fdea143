// Stand-in for the SimpleJSON library's null value: JSON null and the answer for any missing key or index.
namespace SimpleJSON {
	public sealed class JSONNull : JSONNode {
		public static readonly JSONNull Instance = new JSONNull();

		private JSONNull() {
		}

		public override string Value {
			get { return null; }
		}

		protected override string kindName {
			get { return "null"; }
		}

		internal override void write(System.Text.StringBuilder builder) {
			builder.Append("null");
		}
	}
}
