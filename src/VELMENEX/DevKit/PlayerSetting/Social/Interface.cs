/*
 * Abstract share hook resolved through MBI; Param carries the url and the callbacks for the
 * result.
 */
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.Social
{
    public abstract class AShare : MBI<AShare>
    {
        public abstract void Share(Param param);
    }
    public class Param
    {
        public string url;
        public CallbackInfo cbi = new CallbackInfo();
    }
}
