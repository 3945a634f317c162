/*
 * Abstract hooks for connecting to the game service and checking the connection, resolved through
 * MBI; Param carries only callbacks.
 */
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.Game
{
    public abstract class AConnectService : MBI<AConnectService>
    {
        public abstract void ConnectService(Param param);
    }
    public abstract class AServiceConnected : MBI<AServiceConnected>
    {
        public abstract bool ServiceConnected { get; }
    }

    public class Param
    {
        public CallbackInfo cbi = new CallbackInfo();
    }
}
