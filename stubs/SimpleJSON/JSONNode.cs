// Stand-in for SimpleJSON's node: the parsing is handed to Newtonsoft.Json, whose errors it keeps.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JToken _token;

		JSONNode(JToken token) { _token = token; }

		/// <summary>
		/// Bad text throws Newtonsoft's JsonReaderException.
		/// </summary>
		public static JSONNode Parse(string aJSON) { return new JSONNode(JToken.Parse(aJSON)); }

		/// <summary>
		/// The node as compact JSON text.
		/// </summary>
		public override string ToString() { return _token.ToString(Formatting.None); }
	}
}
