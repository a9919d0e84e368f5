// Stand-in for the Tenjin attribution SDK (global Tenjin, BaseTenjin) and the MiniJson decoder it ships (global
// MiniJson): calls are recorded in Tenjin.Calls (and logged), nothing is sent.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public static class Tenjin
{
    public static readonly List<string> Calls = new List<string>();
    static BaseTenjin instance;

    public static BaseTenjin getInstance(string _apiKey)
    {
        return instance ??= new BaseTenjin();
    }

    internal static void Record(string _call)
    {
        Calls.Add(_call);
        UnityEngine.Debug.Log("Tenjin stand-in: " + _call);
    }
}

public class BaseTenjin
{
    public void Connect()
    {
        Tenjin.Record("Connect");
    }

    public void OptIn()
    {
        Tenjin.Record("OptIn");
    }

    public void OptOut()
    {
        Tenjin.Record("OptOut");
    }

    public void SendEvent(string _eventName)
    {
        Tenjin.Record("SendEvent " + _eventName);
    }

    public void Transaction(string _productId, string _currencyCode, int _quantity, double _unitPrice, string _transactionId, string _receipt, string _signature)
    {
        // The transaction id, receipt and signature are not recorded; Tenjin passes them on for
        // receipt validation.
        Tenjin.Record("Transaction " + _productId + " " + _currencyCode + " " + _quantity + " " + _unitPrice);
    }
}

public static class MiniJson
{
    /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double; null if not JSON.</summary>
    public static object JsonDecode(string _json)
    {
        try
        {
            using JsonDocument _document = JsonDocument.Parse(_json);
            return Convert(_document.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object Convert(JsonElement _element)
    {
        switch (_element.ValueKind)
        {
            case JsonValueKind.Object:
                return _element.EnumerateObject().ToDictionary(_property => _property.Name, _property => Convert(_property.Value));
            case JsonValueKind.Array:
                return _element.EnumerateArray().Select(Convert).ToList();
            case JsonValueKind.String:
                return _element.GetString();
            case JsonValueKind.Number:
                return _element.TryGetInt64(out long _long) ? (object)_long : _element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
