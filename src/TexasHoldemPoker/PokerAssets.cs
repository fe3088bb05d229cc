using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Binds the asset references of the table's configs. A config's JSON names each referenced
    /// asset (a prefab, sprite or clip) by its Resources name where Unity would keep a reference;
    /// the JSON loader skips such fields, so after a config is loaded this reads its file again and
    /// loads each named asset into the field that is still empty, also inside list entries.
    /// </summary>
    public static class PokerAssets
    {
        /// <summary>The Resources paths of the configs that name assets.</summary>
        static readonly KeyValuePair<string, Type>[] sConfigs =
        {
            new KeyValuePair<string, Type>("Config/GameObjectConfig", typeof(GameObjectConfig)),
            new KeyValuePair<string, Type>("Config/PanelConfig", typeof(PanelNameConfig)),
            new KeyValuePair<string, Type>("Config/OperatingRecordConfig", typeof(OperatingRecordConfig)),
            new KeyValuePair<string, Type>("Config/GameRankConfig", typeof(GameRankConfig)),
            new KeyValuePair<string, Type>("Config/GamePopUIConfig", typeof(GamePopUIConfig)),
            new KeyValuePair<string, Type>("Config/GameInfoConfig", typeof(GameInfoConfig)),
            new KeyValuePair<string, Type>("Config/GameMusicConfig", typeof(GameMusicConfig)),
            new KeyValuePair<string, Type>("Config/SocialConfig", typeof(SocialConfig)),
        };

        static readonly HashSet<Object> sBound = new HashSet<Object>();

        /// <summary>Binds every table config once (Resources keeps the loaded instances).</summary>
        public static void EnsureBound()
        {
            foreach (KeyValuePair<string, Type> c in sConfigs)
            {
                Object config = Resources.Load(c.Key, c.Value);
                if (config == null || sBound.Contains(config))
                {
                    continue;
                }
                sBound.Add(config);
                TextAsset text = Resources.Load<TextAsset>(c.Key);
                if (text == null || string.IsNullOrEmpty(text.text))
                {
                    continue;
                }
                try
                {
                    Bind(config, JObject.Parse(text.text));
                }
                catch (Exception e)
                {
                    Debugger.LogError("PokerAssets: " + c.Key + ": " + e.Message);
                }
            }
        }

        static void Bind(object target, JObject json)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    JToken token = json[f.Name];
                    if (token == null)
                    {
                        continue;
                    }
                    object value = f.GetValue(target);
                    if (typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        if (token.Type == JTokenType.String && (value == null || (value is Object o && o == null)))
                            f.SetValue(target, Load((string)token, f.FieldType));
                    }
                    else if (value is IList list && token is JArray array)
                    {
                        for (int i = 0; i < list.Count && i < array.Count; i++)
                        {
                            if (array[i] is JObject item && list[i] != null)
                            {
                                Bind(list[i], item);
                            }
                        }
                    }
                    else if (value != null && token is JObject obj && f.FieldType.IsClass && f.FieldType != typeof(string))
                    {
                        Bind(value, obj);
                    }
                }
            }
        }

        /// <summary>The named asset: a prefab for GameObject and component fields, else an asset of the field's type.</summary>
        static Object Load(string name, Type type)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                return Resources.Load<GameObject>(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Resources.Load<GameObject>(name);
                return go != null ? go.GetComponent(type) : null;
            }
            return Resources.Load(name, type);
        }
    }
}
