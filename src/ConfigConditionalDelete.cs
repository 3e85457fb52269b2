/*
 * Destroys its GameObject when the config holds deleteKey with a value equal to requiredValue,
 * ignoring case.
 */
using UnityEngine;

public class ConfigConditionalDelete : MonoBehaviour
{
    public string deleteKey;
    public string requiredValue;

    void Awake()
    {
        Statistics.GetInstance().RegisterConfigChangedCallback(new Statistics.ConfigChangedCallback(this.ConfigChanged));
        // Checks the current config at once, so a value that is already set deletes the object
        // without waiting for a change.
        ConfigChanged(Statistics.GetInstance().GetConfig());
    }

    void OnDestroy()
    {
        Statistics.GetInstance().UnregisterConfigChangedCallback(new Statistics.ConfigChangedCallback(this.ConfigChanged));
    }

    void ConfigChanged(System.Collections.Generic.Dictionary<string, System.Object> newState)
    {
        if (newState.ContainsKey(deleteKey))
        {
            // Values are compared as text, so a boolean true becomes "True" and still matches
            // "true".
            string value = newState[deleteKey].ToString();
            if (string.Equals(requiredValue,value,System.StringComparison.OrdinalIgnoreCase))
            {
                Destroy(gameObject);
            }
        }
    }

    
}
