// Stand-in for MiniJSON's extension methods, handed on to System.Text.Json: each value's ToString() gives its text.
using System.Collections.Generic;
using System.Text.Json;

public static class MiniJsonExtensions
{
    public static Dictionary<string, object> DictionaryFromJson(this string json) =>
        JsonSerializer.Deserialize<Dictionary<string, object>>(json);
}
