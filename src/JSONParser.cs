/*
 * Reads a JSON text into LitJson's JsonData. A text that is no JSON object or array gives an empty
 * object, so that callers see a Count of zero.
 */
using LitJson;

public class JSONParser
{
	public static JsonData Read(string str_json)
	{
		JsonData data = null;

		try
		{
			data = JsonMapper.ToObject(str_json);
		}
		catch(System.Exception)
		{
		}

		if(data == null || !(data.IsObject || data.IsArray))
		{
			data = new JsonData();
			data.SetJsonType(JsonType.Object);
		}

		return data;
	}
}
