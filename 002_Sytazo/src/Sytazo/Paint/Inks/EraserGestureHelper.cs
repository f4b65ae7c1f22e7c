/*
 * Decides whether pen or touch input is a broad contact that should erase, and turns the contact
 * size into an eraser size. Both public entry points go through GetTouchArea, which reads the
 * slide's EraserGestureSettings to choose between a touch SDK and WPF's own stylus data. It also
 * reports which source actually answered, so the settings judge the size by that source. The WPF
 * route first reads the raw stylus report by reflection and switches to the TouchDevice route once
 * that reflection proves unavailable. Two static flags and a reflection cache are shared by all
 * slides for the whole process.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using Sytazo.Cache;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.Hardware.RawTouchEngine;
using Sytazo.Paint.Settings;
using Sytazo.Reflection;
using Sytazo.Windows.Input;
using InkTracer;
using TouchAreaInfo = System.ValueTuple<Sytazo.Paint.Inks.Hardware.RawTouchEngine.TouchArea, Sytazo.Paint.Inks.EraserGestureTouchInfoSource>;

namespace Sytazo.Paint.Inks
{
    /// <summary>擦除手势的帮助类</summary>
    public static class EraserGestureHelper
    {
        /// <summary>
        /// Starts true and becomes false for good after the raw stylus report fails with a
        /// MissingMemberException; every later WPF lookup then uses the TouchDevice route.
        /// </summary>
        private static bool _useRawInputMethod = true;

        /// <summary>
        /// Cleared after the first failed reflective read of a stylus device's TouchDevice; from
        /// then on stylus events never yield a touch point.
        /// </summary>
        private static bool _canGetTouchDevice = true;

        /// <summary>
        /// Keyed by runtime type and property name; the factory resolves the instance property,
        /// public or not, and returns a delegate that reads it from any object of that type.
        /// </summary>
        private static readonly CachePool<(Type, string), Func<object, object>> Cache = new CachePool<(Type, string), Func<object, object>>(
            info =>
            {
                var (type, propName) = info;
                var prop = type.GetProperty(
                    propName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop == null)
                {
                    // A missing property throws MissingFieldException, which
                    // GetTouchAreaByWpfWithRawInput catches as a MissingMemberException and then
                    // turns the raw-input route off.
                    throw new MissingFieldException(propName);
                }

                return o => prop.GetValue(o, null);
            },
            false);

        /// <summary>
        /// 识别输入的 <paramref name="e"/> 中的触摸尺寸是否属于橡皮擦范围。
        /// </summary>
        /// <param name="e">输入事件</param>
        /// <param name="slide">实际执行擦除的<see cref="Slide"/></param>
        /// <returns>如果属于橡皮擦范围，则为 <c>true</c>，否则为 <c>false</c>。</returns>
        [Obsolete("此方法命名不对，请使用 IsEraserGesture 方法")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool IsEraserGestrue(DeviceInputEventArgs e, Slide slide)
        {
            return IsEraserGesture(e, slide);
        }

        /// <summary>
        /// 识别输入的 <paramref name="e"/> 中的触摸尺寸是否属于橡皮擦范围。
        /// </summary>
        /// <param name="e">输入事件</param>
        /// <param name="slide">实际执行擦除的<see cref="Slide"/></param>
        /// <returns>如果属于橡皮擦范围，则为 <c>true</c>，否则为 <c>false</c>。</returns>
        public static bool IsEraserGesture(DeviceInputEventArgs e, Slide slide)
        {
            // Mouse input is never an eraser gesture, and a null slide has no settings to judge
            // by.
            if (e.Type == DeviceType.Mouse)
            {
                return false;
            }

            if (slide == null)
            {
                return false;
            }

            // Without EraserGestureSettings on the slide, no input counts as an eraser gesture.
            var eraserGestureSettings = GetEraserGestureSettings(slide);
            if (eraserGestureSettings != null)
            {
                // A delegate set on the settings replaces the size test completely, including the
                // stylus-only check below.
                if (eraserGestureSettings.OnIsEraserGestureByInputArgs != null)
                {
                    return eraserGestureSettings.OnIsEraserGestureByInputArgs(e, slide);
                }

                // Only stylus-routed input is measured; an origin of plain TouchEventArgs returns
                // false here.
                if (e.OriginEventArgs is StylusEventArgs == false)
                {
                    return false;
                }

                // source can differ from the configured preference, because GetTouchArea reports
                // the route that actually produced the area, and the settings judge the size
                // against that route.
                var (touchArea, source) = GetTouchArea(e, slide);
                if (touchArea == null)
                {
                    return false;
                }

                return eraserGestureSettings.IsEraserGesture(touchArea.Size, source);
            }

            return false;
        }

        /// <summary>
        /// 取得输入的 <paramref name="args"/> 中的触摸尺寸对应的橡皮擦尺寸。无法取得时返回 <c>null</c>。
        /// </summary>
        /// <param name="args">输入事件</param>
        /// <param name="slide">实际执行擦除的<see cref="Slide"/></param>
        /// <returns>橡皮擦尺寸。无法取得时返回 <c>null</c>。</returns>
        public static Size? GetEraserSize(DeviceInputEventArgs args, Slide slide)
        {
            // Does not check the device type itself; missing settings or a null slide make
            // GetTouchArea and NormalizeSize return null.
            var (touchArea, source) = GetTouchArea(args, slide);
            return NormalizeSize(touchArea?.Size, slide, source);
        }

        /// <summary>取得触点面积</summary>
        private static TouchAreaInfo GetTouchArea(DeviceInputEventArgs args, Slide slide)
        {
            // Missing settings or the None source return no area, so callers see null.
            var eraserGestureSettings = GetEraserGestureSettings(slide);
            if (eraserGestureSettings == null || eraserGestureSettings.EraserGestureTouchInfoSource == EraserGestureTouchInfoSource.None)
            {
                return new TouchAreaInfo(null, EraserGestureTouchInfoSource.None);
            }

            // With TouchSdkFirst, the SDK is used only when CanUseCVTouch allows it and the
            // provider reports an initialised CV touch frame; otherwise WPF data is tried and
            // tagged WpfTouchPointFirst.
            if (eraserGestureSettings.EraserGestureTouchInfoSource == EraserGestureTouchInfoSource.TouchSdkFirst)
            {
                if (eraserGestureSettings.CanUseCVTouch == true
                    && CVTouchInfoProvider.HasInitialized
                    && CVTouchInfoProvider.IsCVTouchFrame == true)
                {
                    // Once the SDK route is chosen, its result is returned even when null; WPF
                    // data is not tried afterwards.
                    return new TouchAreaInfo(GetTouchAreaByTouchSdk(args, slide), EraserGestureTouchInfoSource.TouchSdkFirst);
                }

                var wpfTouchArea = GetTouchAreaByWpfTouchPoint(args, slide);
                if (wpfTouchArea != null)
                {
                    return new TouchAreaInfo(wpfTouchArea, EraserGestureTouchInfoSource.WpfTouchPointFirst);
                }

                // Neither route produced an area, and the tag keeps the configured preference.
                return new TouchAreaInfo(null, EraserGestureTouchInfoSource.TouchSdkFirst);
            }

            if (eraserGestureSettings.EraserGestureTouchInfoSource == EraserGestureTouchInfoSource.WpfTouchPointFirst)
            {
                // The reverse order: WPF data first, then the SDK only under the same three
                // conditions.
                var wpfTouchArea = GetTouchAreaByWpfTouchPoint(args, slide);
                if (wpfTouchArea != null)
                {
                    return new TouchAreaInfo(wpfTouchArea, EraserGestureTouchInfoSource.WpfTouchPointFirst);
                }

                if (eraserGestureSettings.CanUseCVTouch == true
                    && CVTouchInfoProvider.HasInitialized
                    && CVTouchInfoProvider.IsCVTouchFrame == true)
                {
                    return new TouchAreaInfo(GetTouchAreaByTouchSdk(args, slide), EraserGestureTouchInfoSource.TouchSdkFirst);
                }

                return new TouchAreaInfo(null, EraserGestureTouchInfoSource.WpfTouchPointFirst);
            }

            // Any other enum value is rejected, so a new source value needs its own branch here.
            throw new NotSupportedException($"{eraserGestureSettings.EraserGestureTouchInfoSource} is not supported.");
        }

        /// <summary>使用触点 SDK 取得触点面积</summary>
        private static TouchArea GetTouchAreaByTouchSdk(DeviceInputEventArgs args, Slide slide)
        {
            // args.Position is converted from slide coordinates to screen coordinates before the
            // SDK is queried at that point.
            return RawTouch.GetTouchArea(slide.PointToScreen(args.Position));
        }

        /// <summary>使用 WPF 的 <see cref="TouchPoint"/>.<see cref="TouchPoint.Size"/> 属性取得触点面积</summary>
        private static TouchArea GetTouchAreaByWpfTouchPoint(DeviceInputEventArgs args, Slide slide)
        {
            // Chooses by the shared _useRawInputMethod flag; the raw-input route does not need the
            // slide.
            return _useRawInputMethod == false ?
                GetTouchAreaByWpfWithDevice(args, slide) :
                GetTouchAreaByWpfWithRawInput(args);
        }

        /// <summary>使用 WPF 触点面积 touch device</summary>
        private static TouchArea GetTouchAreaByWpfWithDevice(DeviceInputEventArgs args, Slide slide)
        {
            // The touch point is taken relative to the slide's window, so its Position is in
            // window coordinates, not slide coordinates.
            var window = Window.GetWindow(slide);
            var touchPoint = GetTouchDevice(args.OriginEventArgs)?.GetTouchPoint(window);

            if (touchPoint == null)
            {
                return null;
            }

            // Size.Empty (negative-infinity sides) and a 0×0 size are both treated as no contact
            // size.
            if (touchPoint.Size == Size.Empty || touchPoint.Size == default)
            {
                return null;
            }

            return new TouchArea
            {
                Position = touchPoint.Position,
                Size = touchPoint.Size,
            };
        }

        /// <summary>使用 WPF 触点面积 raw input</summary>
        private static TouchArea GetTouchAreaByWpfWithRawInput(DeviceInputEventArgs args)
        {
            if (args.Type == DeviceType.Mouse)
            {
                return null; // collect stylus point only for getting rid of error log.
            }

            try
            {
                // Reads InputReport from the origin args by reflection, then RawStylusInput from
                // that report, each looked up by the object's runtime type; a null origin or
                // report throws and ends in the general catch.
                var rawStylusInput = (RawStylusInput) GetPropertyCache(GetPropertyCache(args.OriginEventArgs, "InputReport"), "RawStylusInput");
                if (rawStylusInput == null)
                {
                    return null;
                }

                // Only the last stylus point of the report is measured, and its position becomes
                // the area's Position.
                var lastStylusPoint = rawStylusInput.GetStylusPoints().LastOrDefault();

                var width = TouchAreaHelper.GetStylusPointWidthOrHeight(lastStylusPoint, true);
                var height = TouchAreaHelper.GetStylusPointWidthOrHeight(lastStylusPoint, false);
                return new TouchArea
                {
                    Position = lastStylusPoint.ToPoint(),
                    Size = new Size(width, height)
                };
            }
            catch (MissingMemberException e)
            {
                // Turns off the raw-input route for the rest of the process and logs this once;
                // later calls go through GetTouchAreaByWpfWithDevice.
                _useRawInputMethod = false;
                LogTracer.Error(e);
                return null;
            }
            catch (Exception)
            {
                // Any other failure, such as a null report or a failed cast, returns null for this
                // event only and keeps the route enabled.
                return null;
            }
        }

        /// <summary>规范化橡皮擦大小</summary>
        private static Size? NormalizeSize(Size? size, Slide slide, EraserGestureTouchInfoSource source)
        {
            // Needs both a measured size and a slide; if either is missing the result is null.
            if (size == null || slide == null)
            {
                return null;
            }

            var eraserSettings = GetEraserSettings(slide);
            var eraserSize = eraserSettings?.GetEraserSize();
            var eraserGestureSettings = GetEraserGestureSettings(slide);
            // The result is also null when the eraser settings, their size or the gesture settings
            // are missing.
            if (eraserSize != null && eraserGestureSettings != null)
            {
                // The gesture settings give a ratio for this contact size and source, which scales
                // the configured eraser size; for example, a base of 40×60 with a ratio of 1.5
                // gives 60×90.
                var ratio = eraserGestureSettings.GetEraserSizeRatio(size.Value, source);
                var scaledEraserSize = new Size(eraserSize.Value.Width * ratio, eraserSize.Value.Height * ratio);

                // Only an upper bound is applied, separately for each side: with MaxEraserSize
                // 50×100, 60×90 becomes 50×90. There is no lower limit here.
                if (eraserGestureSettings.MaxEraserSize != null)
                {
                    scaledEraserSize.Width = Math.Min(scaledEraserSize.Width, eraserGestureSettings.MaxEraserSize.Value.Width);
                    scaledEraserSize.Height = Math.Min(scaledEraserSize.Height, eraserGestureSettings.MaxEraserSize.Value.Height);
                }

                return scaledEraserSize;
            }

            return null;
        }

        private static TouchDevice GetTouchDevice(InputEventArgs args)
        {
            // Touch events carry their device directly.
            if (args is TouchEventArgs touchEventArgs)
            {
                return touchEventArgs.TouchDevice;
            }

            if (args is StylusEventArgs stylusEventArgs)
            {
                try
                {
                    // 这样才是笔未占用的时候都能报触点。
                    // 但请注意，此属性为 internal 属性
                    // 最好的办法是通过 TouchEventEmulator 采集所有触点事件，然后通过 GetTouchPoint 获取触点。
                    // 鉴于时间不足，先用这个。
                    if (_canGetTouchDevice == false)
                    {
                        return null;
                    }

                    // Reflector reads the stylus device's TouchDevice property and the result is
                    // cast, so a value of the wrong type also lands in the catch.
                    return (TouchDevice) Reflector.GetProperty(stylusEventArgs.StylusDevice, nameof(TouchDevice));
                }
                catch
                {
                    // Any failure turns this reflection off for all later stylus events, so the
                    // failing attempt happens at most once.
                    _canGetTouchDevice = false;
                    return null;
                }
            }

            return null;
        }

        [CanBeNull]
        private static EraserGestureSettings GetEraserGestureSettings(Slide slide)
        {
            if (slide == null)
            {
                return null;
            }

            // Each call fetches the settings from the slide again; nothing in this class keeps
            // them.
            return slide.GetSettings<EraserGestureSettings>();
        }

        [CanBeNull]
        private static EraserSettings GetEraserSettings(Slide slide)
        {
            if (slide == null)
            {
                return null;
            }

            return slide.GetSettings<EraserSettings>();
        }

        private static object GetPropertyCache(object obj, string propertyName)
        {
            // Uses obj's runtime type as the key, so a null obj throws NullReferenceException
            // before the cache is reached.
            return Cache[(obj.GetType(), propertyName)](obj);
        }
    }
}
