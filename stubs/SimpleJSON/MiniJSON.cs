// Stands in for MiniJSON (the share SDK's JSON writer): jsonEncode of a result table, for the log.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

public static class MiniJSON
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) };

    public static string jsonEncode(object value)
    {
        return JsonSerializer.Serialize(value, options);
    }
}
