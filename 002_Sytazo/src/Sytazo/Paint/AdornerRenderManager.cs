/*
 * Keeps one shared renderer per renderer type and manages the live ink strokes drawn on the
 * current slide's adorner layer. AdornerRenderManager creates each renderer on first request and
 * caches it, so every caller gets the same WritingAdornerRender. WritingAdornerRender keys each
 * DynamicInk by a device id string: adding puts the ink on the layer and appends its first point,
 * and deleting removes it from the layer and the dictionary. The manager's clearing methods look
 * up that shared renderer and delete strokes by client id, by device id, or all at once through
 * InterruptRender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks;
using Sytazo.Paint.Settings;
using System.Windows;
using System.Windows.Documents;

namespace Sytazo.Paint
{
    /// <summary>
    /// 渲染管理器
    /// </summary>
    public static class AdornerRenderManager
    {
        /// <summary>
        /// The cache of renderers. Types that were never requested have no entry, so they are never
        /// interrupted.
        /// </summary>
        private static Dictionary<Type, IAdornerRender> _adornerRenderDic;
        /// <summary>
        /// 初始化<see cref="AdornerRenderManager"/>类的新实例
        /// </summary>
        static AdornerRenderManager()
        {
           _adornerRenderDic = new Dictionary<Type, IAdornerRender>();
        }
        /// <summary>
        /// 获取渲染器
        /// </summary>
        /// <param name="renderType"></param>
        /// <returns></returns>
        public static IAdornerRender GetAdornerRender(Type renderType)
        {
            // On a miss the renderer is created through Create and stored, so later calls with the
            // same type return that same instance.
            if(_adornerRenderDic.ContainsKey(renderType))
            {
                return _adornerRenderDic[renderType];
            }
            else
            {
               IAdornerRender adornerRender = renderType.Create<IAdornerRender>();
                _adornerRenderDic.Add(renderType,adornerRender);
                return adornerRender;
            }
        }

        /// <summary>
        /// 直接打断逻辑渲染此时的笔迹
        /// </summary>
        public static void ClearAdorner()
        {
            // Only renderers created so far are reached. Each one decides for itself what
            // interrupting means.
            foreach (var item in _adornerRenderDic.Values)
            {
                item.InterruptRender();
            }
        }

        /// <summary>
        /// 根据笔迹的ClientID删除笔迹的视觉树
        /// </summary>
        /// <param name="clientID"></param>
        public static void ClearWritingAdornerByClientId(string clientID)
        {
            // If the writing renderer does not exist yet, this call creates it, so an empty result
            // is still possible.
            var writingRender = GetAdornerRender(typeof(WritingAdornerRender)) as WritingAdornerRender;
            // GetAllDynamicInks returns an array copy, so deleting while this lazy query runs does
            // not change the dictionary being enumerated.
            var inks = writingRender?.GetAllDynamicInks().Where(x => x.ClientID == clientID);
            // inks is null only when the cached renderer is not a WritingAdornerRender.
            if (inks != null)
            {
                foreach (var ink in inks)
                { 
                    writingRender.DeleteDynamicInk(ink);
                }
            }
        }

        /// <summary>
        /// 根据笔迹的设备ID删除笔迹的视觉树
        /// </summary>
        /// <param name="deviceId"></param>
        public static void ClearWritingAdornerByDeviceId(string deviceId)
        {
            var writingRender = GetAdornerRender(typeof(WritingAdornerRender)) as WritingAdornerRender;
            // The existence check matters because DeleteDynamicInk indexes the dictionary directly
            // and throws KeyNotFoundException for an unknown id.
            if (writingRender?.GetDynamicInk(deviceId) != null)
            {
                writingRender.DeleteDynamicInk(deviceId);

            }
        }
    }

    /// <summary>
    /// 写入装饰器
    /// </summary>
    public class WritingAdornerRender : IAdornerRender
    {
        /// <summary>
        /// One live ink per device id. The int overloads use ToString, so device 3 and "3" share a
        /// key.
        /// </summary>
        private readonly Dictionary<string, DynamicInk> _dynamicInks = new Dictionary<string, DynamicInk>();

        /// <summary>
        /// 获取或设置当前所在的幻灯片。
        /// </summary>
        public Slide CurrentSlide { get; set; }
        private AdornerLayer DynamicInkLayer
        {
            // GetAdornerLayer returns null when no layer lies above the slide, and throws
            // ArgumentNullException for a null slide.
            get { return AdornerLayer.GetAdornerLayer(CurrentSlide); }
        }

        /// <summary>
        /// 向墨迹层加入动态墨迹。
        /// </summary>
        /// <param name="newInk">要添加的墨迹。</param>
        /// <param name="deviceId">设备ID。</param>
        /// <param name="stylusPoint">采样点。</param>
        /// <param name="inkGuid">墨迹ID。</param>
        public void AddDynamicInk(DynamicInk newInk, int deviceId, StylusPoint stylusPoint, string inkGuid = "")
        {
            // The int id becomes its decimal string, matching the string-keyed dictionary.
            AddDynamicInk(newInk, deviceId.ToString(), stylusPoint, inkGuid);
        }

        /// <summary>
        /// 向墨迹层加入动态墨迹。
        /// </summary>
        /// <param name="newInk">要添加的墨迹。</param>
        /// <param name="deviceId">设备ID。</param>
        /// <param name="stylusPoint">采样点。</param>
        /// <param name="inkGuid">墨迹ID。</param>
        public void AddDynamicInk(DynamicInk newInk, string deviceId, StylusPoint stylusPoint, string inkGuid = "")
        {
            // DeviceId is stored on the ink so DeleteDynamicInk(DynamicInk) can find its key
            // later.
            newInk.DeviceId = deviceId;
            // Dictionary.Add throws if this device already has a live ink, so the previous one
            // must be deleted first.
            _dynamicInks.Add(deviceId, newInk);
            // With no layer the ink is still tracked, just not shown.
            DynamicInkLayer?.Add(newInk);
            // The first sample point is appended only after the ink is in the dictionary and on
            // the layer.
            newInk.AppendInkPoint(stylusPoint);
        }

        /// <summary>
        /// 从墨迹层删除动态墨迹。
        /// </summary>
        /// <param name="deviceId">设备ID。</param>
        /// <param name="deleteVisual">是否删除可视化。</param>
        public void DeleteDynamicInk(int deviceId, bool deleteVisual = true)
        {
            DeleteDynamicInk(deviceId.ToString(), deleteVisual);
        }

        /// <summary>
        /// 从墨迹层删除动态墨迹。
        /// </summary>
        /// <param name="deviceId">设备ID。</param>
        /// <param name="deleteVisual">是否删除可视化。</param>
        public void DeleteDynamicInk(string deviceId, bool deleteVisual = true)
        {
            // With deleteVisual false, only tracking is dropped and the adorner stays on the
            // layer. The indexer throws for an unknown id.
            if (deleteVisual)
                DynamicInkLayer?.Remove(_dynamicInks[deviceId]);
            // Removing a key that is already gone does nothing.
            _dynamicInks.Remove(deviceId);
        }

        /// <summary>
        /// 从墨迹层删除动态墨迹。
        /// </summary>
        /// <param name="dynamicInk">要清除的动态墨迹。</param>
        public void DeleteDynamicInk(DynamicInk dynamicInk)
        {
            DeleteDynamicInk(dynamicInk.DeviceId, true);
        }

        /// <summary>
        /// 清除所有动态墨迹。
        /// </summary>
        public void DeleteAllDynamicInks()
        {
            // The keys are copied first because each DeleteDynamicInk call changes the dictionary.
            foreach (var key in _dynamicInks.Keys.ToArray())
                DeleteDynamicInk(key);
        }

        /// <summary>
        /// 清除所有本地动态墨迹。
        /// </summary>
        public void DeleteAllLocalDynamicInks()
        {
            // Inks that are not local are left in place. The pairs are snapshotted for the same
            // reason as above.
            foreach (var item in _dynamicInks.Where(k => k.Value.IsLocalInk).ToArray())
                DeleteDynamicInk(item.Key);
        }

        /// <summary>
        /// 获取所有动态墨迹。
        /// </summary>
        /// <returns>所有动态墨迹的数组。</returns>
        public DynamicInk[] GetAllDynamicInks()
        {
            // A copy, so callers may delete while iterating it.
            return _dynamicInks.Values.ToArray();
        }

        /// <summary>
        /// 获取所有本地动态墨迹。
        /// </summary>
        /// <returns>所有本地动态墨迹的数组。</returns>
        public DynamicInk[] GetAllLocalDynamicInks()
        {
            // A filtered copy, holding only inks whose IsLocalInk is true.
            return _dynamicInks.Values.Where(d => d.IsLocalInk).ToArray();
        }

        /// <summary>
        /// 通过ID值获取动态墨迹。
        /// </summary>
        /// <param name="id">动态墨迹的ID。</param>
        public DynamicInk GetDynamicInk(int id)
        {
            return GetDynamicInk(id.ToString());
        }

        /// <summary>
        /// 通过ID值获取动态墨迹。
        /// </summary>
        /// <param name="id">动态墨迹的ID。</param>
        public DynamicInk GetDynamicInk(string id)
        {
            // Returns null for an unknown id instead of throwing.
            return _dynamicInks.TryGetValue(id, out var ink)
                ? ink
                : null;
        }

        /// <summary>
        /// Removes every live ink and its visual. It is skipped when there is no slide, which would
        /// make the layer lookup throw, or when nothing is tracked.
        /// </summary>
        public void InterruptRender()
        {
            if (CurrentSlide != null && _dynamicInks.Any())
            {
                DeleteAllDynamicInks();
            }
        }
    }
}
