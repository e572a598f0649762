// Stand-in for the Amplitude analytics SDK: events are written to the log instead of being sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    static Amplitude _instance;

    public static Amplitude Instance
    {
        get { return _instance ?? (_instance = new Amplitude()); }
    }

    /// <summary>Logs "Amplitude: name {k=v, ...}".</summary>
    public void logEvent(string eventName, IDictionary<string, object> properties = null)
    {
        var pairs = properties == null ? "" : string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
        Debug.Log("Amplitude: " + eventName + " {" + pairs + "}");
    }
}
