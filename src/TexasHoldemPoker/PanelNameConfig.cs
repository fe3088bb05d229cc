/*
 * Looks up panel settings by PanelName from a ScriptableObject list and caches the loaded asset in
 * the static panelConfig. GetPanelConfigByName loads from "Config/PanelConfig", while
 * LoadPanelNameConfig loads from "Data/panelConfig". Both fill the same field, so whichever runs
 * first decides which asset all later calls use.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class PanelNameConfig : ScriptableObject
    {
        public List<PanelName_Obj> PanelConfigList;
        public static PanelNameConfig panelConfig;

        public static PanelObj_Type GetPanelObj_TypeByName(PanelName panelName)
        {
            // Both helper methods read a field straight from the lookup result.
            return GetPanelConfigByName(panelName).Obj_Type;
        }

        public static string GetPanelStringByName(PanelName panelName)
        {
            return GetPanelConfigByName(panelName).panel_name;
        }
        //Resource path  
        public static PanelName_Obj GetPanelConfigByName(PanelName panelName)
        {
            if (panelConfig == null)
            {
                panelConfig = Resources.Load<PanelNameConfig>("Config/PanelConfig");
            }

            // Returns the first entry whose Name matches, or null when none does.
            var result = panelConfig.PanelConfigList.Find((c) => c.Name == panelName);

            if (result == null) { return null; }
            else { return result; }
        }

     
        public static PanelNameConfig LoadPanelNameConfig()
        {
            if (panelConfig == null)
            {
                panelConfig = Resources.Load<PanelNameConfig>("Data/panelConfig");
            }
            return panelConfig;
        }



    }
}
