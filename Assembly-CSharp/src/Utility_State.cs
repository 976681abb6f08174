/*
 * Gate for user actions: admin content actions always pass, while modelling actions pass only when
 * the global Database.state is not busy and a target object is given.
 */
using UnityEngine;
using LitJson;
using HomeTypeCore;

public static partial class Utility {

    /// <summary>
    /// 根据状态并全局状态busy值判断操作
    /// </summary>
    /// <param name="admin">管理员内容性操作; 否则为建模操作</param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool ActionPermit(bool admin, object obj) {
        // 管理员内容性操作不受忙碌状态影响
        if (admin) { return true; }
        // 建模操作
        // + 忙碌忽略
        // - 非忙碌忽略
        else {
            if (!Database.state.busy && obj != null) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// 根据状态并全局状态busy值
    /// 与camera状态下判断操作
    /// </summary>
    /// <param name="admin">管理员内容性操作; 否则为建模操作</param>
    /// <param name="obj"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool ActionPermit(bool admin, object obj, CameraName name) {
        // 管理员内容性操作不受忙碌状态影响
        if (admin) { return true; }
        // 建模操作
        // + 忙碌忽略
        // - 非忙碌忽略
        else {
            // This overload also requires the current camera name to equal name.
            if (!Database.state.busy && obj != null && Database.state.cameraName == name) {
                return true;
            } else {
                return false;
            }
        }
    }
}
