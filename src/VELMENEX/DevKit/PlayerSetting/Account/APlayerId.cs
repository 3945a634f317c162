/*
 * Abstract source of a player id, which Account.Manager consults when not in visitor mode.
 */
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.Account
{
    public abstract class APlayerId : MBI<APlayerId>
    {
        public abstract string PlayerId { get; }
    }
}
