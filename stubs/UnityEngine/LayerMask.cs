// Stand-in for UnityEngine.LayerMask (plain engine stand-in: layers by name, masks as bits).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    [JsonConverter(typeof(LayerMaskConverter))]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        // Unity's built-in layers; any other name gets the next free index from 8 on first use.
        static readonly string[] names = new string[32];
        static int nextFree = 8;
        static readonly object gate = new object();

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public int value
        {
            get { return m_Mask; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>
        /// An unknown name is registered here instead of giving -1 as in Unity, so GetMask also
        /// sets bits for names no project defined. It gives -1 only once slots 8 to 31 are all
        /// taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            lock (gate)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] == layerName)
                        return i;
                }
                if (nextFree >= names.Length)
                    return -1;
                names[nextFree] = layerName;
                return nextFree++;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null)
                return 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    // Reads a mask as an int, a layer name or a list of layer names; writes the int.
    public class LayerMaskConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(LayerMask) || objectType == typeof(LayerMask?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            switch (token.Type)
            {
                case JTokenType.Null:
                    return objectType == typeof(LayerMask) ? (object)new LayerMask() : null;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return (LayerMask)token.Value<int>();
                case JTokenType.String:
                    return (LayerMask)LayerMask.GetMask(token.Value<string>());
                case JTokenType.Array:
                    List<string> layers = new List<string>();
                    int bits = 0;
                    foreach (JToken t in token)
                    {
                        if (t.Type == JTokenType.Integer)
                            bits |= 1 << t.Value<int>();
                        else
                            layers.Add(t.Value<string>());
                    }
                    return (LayerMask)(bits | LayerMask.GetMask(layers.ToArray()));
                case JTokenType.Object:
                    JToken m = token["m_Mask"] ?? token["value"];
                    return (LayerMask)(m == null ? 0 : m.Value<int>());
            }
            throw new JsonSerializationException("Cannot read a LayerMask from " + token.Type);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((LayerMask)value).value);
        }
    }
}
