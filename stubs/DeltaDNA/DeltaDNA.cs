// Stand-in for the DeltaDNA analytics SDK: RecordEvent keeps each event with its parameters in DDNA.Instance.Events.
using System.Collections.Generic;

namespace DeltaDNA
{
    public class EventBuilder
    {
        public Dictionary<string, object> Params = new Dictionary<string, object>();

        public EventBuilder AddParam(string key, object value)
        {
            Params[key] = value;
            return this;
        }
    }

    public class ProductBuilder
    {
        // "item NAME TYPE AMOUNT" and "currency NAME TYPE AMOUNT".
        public List<string> Products = new List<string>();

        public ProductBuilder AddItem(string name, string type, int amount)
        {
            Products.Add("item " + name + " " + type + " " + amount);
            return this;
        }

        public ProductBuilder AddVirtualCurrency(string name, string type, int amount)
        {
            Products.Add("currency " + name + " " + type + " " + amount);
            return this;
        }
    }

    public class DDNA
    {
        public static readonly DDNA Instance = new DDNA();
        public List<KeyValuePair<string, EventBuilder>> Events = new List<KeyValuePair<string, EventBuilder>>();

        public void RecordEvent(string name, EventBuilder eventParams)
        {
            // Nothing is sent here, unlike the real SDK, which queues recorded events for upload
            // to its collect service.
            Events.Add(new KeyValuePair<string, EventBuilder>(name, eventParams));
        }
    }
}
