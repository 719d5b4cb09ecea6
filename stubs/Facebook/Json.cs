// Stand-in for the Facebook SDK's MiniJSON: Serialize hands on to Newtonsoft.Json.
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
		}
	}
}
