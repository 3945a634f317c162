/*
 * Declares the event and the page begin and end analytics hooks as abstract components resolved
 * through MBI, each taking a Param that carries only an id.
 */
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.Analytics
{
    public abstract class AEvent : MBI<AEvent>
    {
        public abstract void Event(Param param);
    }
    public abstract class APageBegin : MBI<APageBegin>
    {
        public abstract void PageBegin(Param param);
    }
    public abstract class APageEnd : MBI<APageEnd>
    {
        public abstract void PageEnd(Param param);
    }
    public class Param
    {
        public string id;
    }
}
