/*
 * Declares the ad operations as abstract components, each reachable through its own
 * MBI<T>.Instance. A concrete component deriving from one of them is found on the shared object by
 * its base type. The banner, ShowInsert and reward calls take a Param, while the two readiness
 * checks answer synchronously with a bool.
 */
using UnityEngine;

/// <summary>
/// PlayerSetting
/// </summary>
namespace VELMENEX.DevKit.PlayerSetting.AD
{
    /// <summary>
    /// 展示Banner
    /// </summary>
    public abstract class AShowBanner : MBI<AShowBanner>
    {
        public abstract void ShowBanner(Param param);
    }
    /// <summary>
    /// 移除Banner
    /// </summary>
    public abstract class ARemoveBanner : MBI<ARemoveBanner>
    {
        public abstract void RemoveBanner(Param param);
    }

    /// <summary>
    /// 展示插屏
    /// </summary>
    public abstract class AShowInsert : MBI<AShowInsert>
    {
        public abstract void ShowInsert(Param param);
    }

    /// <summary>
    /// 显示奖励
    /// </summary>
    public abstract class AShowReward : MBI<AShowReward>
    {
        public abstract void ShowReward(Param param);
    }

    /// <summary>
    /// 插屏广告是否准备好
    /// </summary>
    public abstract class AInsertReady : MBI<AInsertReady>
    {
        public abstract bool InsertReady(Param param);
    }

    /// <summary>
    /// 奖励广告是否准备好
    /// </summary>
    public abstract class ARewardReady : MBI<ARewardReady>
    {
        public abstract bool RewardReady(Param param);
    }


    /// <summary>
    /// Carries the ad id, the Place and a CallbackInfo through which an implementation reports
    /// results.
    /// </summary>
    public class Param
    {
        public string id;
        public Place place;
        public CallbackInfo cbi = new CallbackInfo();
    }
}
