/*
 * Picks the player id: the device's unique identifier in visitor mode, otherwise the id from an
 * APlayerId component on the shared object.
 */
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.Account
{
    public class Manager : MBI<Manager>
    {
        /// <summary>
        /// 以游客登录
        /// </summary>
        [SerializeField] public bool visitor = false;
        public static string PlayerId
        {
            get
            {
                if (Instance.visitor)
                {
                    return SystemInfo.deviceUniqueIdentifier;
                }
                else
                {
                    var a = TJDK.GetComponent<APlayerId>();
                    if (a != null)
                    {
                        return a.PlayerId;
                    }
                }
                // Reached only when TJDK yields no APlayerId outside visitor mode.
                return string.Empty;
            }
        }
    }
}
