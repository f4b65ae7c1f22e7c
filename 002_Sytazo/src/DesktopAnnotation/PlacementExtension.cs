/*
 * Supplies a Popup's custom placement callback from XAML. ProvideValue reads the target Popup from
 * the service provider, picks the PopupPlacement factory that matches Align, and passes
 * OutOfScreenEnabled through to it. The parameterless constructor yields BottomLeft with
 * OutOfScreenEnabled false, because both are zero values. This is the same result the default
 * branch gives.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace DesktopAnnotation
{
    /// <summary>
    /// 枚举及扩展
    /// </summary>
    public enum AlignType
    {
        BottomLeft = 0, BottomCenter = 1, BottomRight = 2,
        TopLeft = 3, TopCenter = 4, TopRight = 5,
        LeftBottom = 6, LeftCenter = 7, LeftTop = 8,
        RightTop = 9, RightCenter = 10, RightBottom = 11
    }

    [MarkupExtensionReturnType(typeof(CustomPopupPlacementCallback))]
    public class PlacementExtension : MarkupExtension
    {
        /// <summary>
        /// Ties the property to the two-argument constructor's parameter, so XAML can write the
        /// extension positionally and serializers can round-trip it.
        /// </summary>
        [ConstructorArgument("align")]
        public AlignType Align { get; set; }

        [ConstructorArgument("outOfScreenEnabled")]
        public bool OutOfScreenEnabled { get; set; }

        public PlacementExtension()
        {
        }

        public PlacementExtension(AlignType align, bool outOfScreenEnabled)
        {
            this.Align = align;
            this.OutOfScreenEnabled = outOfScreenEnabled;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var service = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (service != null)
            {
                // Inside a template the target is WPF's internal SharedDp placeholder rather than
                // a real Popup. Returning the extension itself defers evaluation until the
                // template is applied to an actual Popup.
                if (service.TargetObject.GetType().FullName == "System.Windows.SharedDp")
                {
                    return this;
                }
            }

            // If there is no service, or the target is anything other than a Popup, the result is
            // null and no callback is produced.
            var targetObject = (service != null) ? (service.TargetObject as Popup) : null;
            if (targetObject == null)
            {
                return null;
            }

            switch (this.Align)
            {
                case AlignType.LeftBottom:
                    return PopupPlacement.LeftBottom(targetObject, OutOfScreenEnabled);
                case AlignType.LeftCenter:
                    return PopupPlacement.LeftCenter(targetObject, OutOfScreenEnabled);
                case AlignType.LeftTop:
                    return PopupPlacement.LeftTop(targetObject, OutOfScreenEnabled);
                case AlignType.RightTop:
                    return PopupPlacement.RightTop(targetObject, OutOfScreenEnabled);
                case AlignType.RightCenter:
                    return PopupPlacement.RightCenter(targetObject, OutOfScreenEnabled);
                case AlignType.RightBottom:
                    return PopupPlacement.RightBottom(targetObject, OutOfScreenEnabled);
                case AlignType.BottomLeft:
                    return PopupPlacement.BottomLeft(targetObject, OutOfScreenEnabled);
                case AlignType.BottomCenter:
                    return PopupPlacement.BottomCenter(targetObject, OutOfScreenEnabled);
                case AlignType.BottomRight:
                    return PopupPlacement.BottomRight(targetObject, OutOfScreenEnabled);
                case AlignType.TopLeft:
                    return PopupPlacement.TopLeft(targetObject, OutOfScreenEnabled);
                case AlignType.TopCenter:
                    return PopupPlacement.TopCenter(targetObject, OutOfScreenEnabled);
                case AlignType.TopRight:
                    return PopupPlacement.TopRight(targetObject, OutOfScreenEnabled);
                // Reached only for values outside the declared members, such as (AlignType)12.
                // These fall back to BottomLeft.
                default:
                    return PopupPlacement.BottomLeft(targetObject, OutOfScreenEnabled);
            }
        }
    }
}
