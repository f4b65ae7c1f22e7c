/*
 * Custom placement callbacks for a Popup: each factory puts the popup on one side of its target
 * (the first word of its name) with one alignment along that side (the second word), so TopRight
 * is above the target with the right edges aligned. WPF passes the sizes in device pixels and adds
 * the returned point to the target's top-left, already shifted by the popup's offsets. Unless
 * outOfScreenEnabled is set, the opposite side is offered too, so WPF can flip the popup onto the
 * screen.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace DesktopAnnotation
{
    public static class PopupPlacement
    {
        /// <summary>
        /// Left of the target, bottom edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback LeftBottom(Popup popup, bool outOfScreenEnabled = false) =>
            Place(-1, 0, 1, outOfScreenEnabled);

        /// <summary>
        /// Left of the target, centred vertically.
        /// </summary>
        public static CustomPopupPlacementCallback LeftCenter(Popup popup, bool outOfScreenEnabled = false) =>
            Place(-1, 0, 0.5, outOfScreenEnabled);

        /// <summary>
        /// Left of the target, top edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback LeftTop(Popup popup, bool outOfScreenEnabled = false) =>
            Place(-1, 0, 0, outOfScreenEnabled);

        /// <summary>
        /// Right of the target, top edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback RightTop(Popup popup, bool outOfScreenEnabled = false) =>
            Place(1, 0, 0, outOfScreenEnabled);

        /// <summary>
        /// Right of the target, centred vertically.
        /// </summary>
        public static CustomPopupPlacementCallback RightCenter(Popup popup, bool outOfScreenEnabled = false) =>
            Place(1, 0, 0.5, outOfScreenEnabled);

        /// <summary>
        /// Right of the target, bottom edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback RightBottom(Popup popup, bool outOfScreenEnabled = false) =>
            Place(1, 0, 1, outOfScreenEnabled);

        /// <summary>
        /// Below the target, left edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback BottomLeft(Popup popup, bool outOfScreenEnabled = false) =>
            Place(0, 1, 0, outOfScreenEnabled);

        /// <summary>
        /// Below the target, centred horizontally.
        /// </summary>
        public static CustomPopupPlacementCallback BottomCenter(Popup popup, bool outOfScreenEnabled = false) =>
            Place(0, 1, 0.5, outOfScreenEnabled);

        /// <summary>
        /// Below the target, right edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback BottomRight(Popup popup, bool outOfScreenEnabled = false) =>
            Place(0, 1, 1, outOfScreenEnabled);

        /// <summary>
        /// Above the target, left edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback TopLeft(Popup popup, bool outOfScreenEnabled = false) =>
            Place(0, -1, 0, outOfScreenEnabled);

        /// <summary>
        /// Above the target, centred horizontally.
        /// </summary>
        public static CustomPopupPlacementCallback TopCenter(Popup popup, bool outOfScreenEnabled = false) =>
            Place(0, -1, 0.5, outOfScreenEnabled);

        /// <summary>
        /// Above the target, right edges aligned.
        /// </summary>
        public static CustomPopupPlacementCallback TopRight(Popup popup, bool outOfScreenEnabled = false) =>
            Place(0, -1, 1, outOfScreenEnabled);

        // sideX/sideY pick the side (-1 left or top, 1 right or bottom, 0 the other axis); align is
        // the position along that side: 0 start edges aligned, 0.5 centred, 1 end edges aligned.
        private static CustomPopupPlacementCallback Place(int sideX, int sideY, double align, bool outOfScreenEnabled)
        {
            return (popupSize, targetSize, offset) =>
            {
                var axis = sideX != 0 ? PopupPrimaryAxis.Horizontal : PopupPrimaryAxis.Vertical;
                var placement = new CustomPopupPlacement(At(sideX, sideY), axis);
                return outOfScreenEnabled
                    ? new[] { placement }
                    : new[] { placement, new CustomPopupPlacement(At(-sideX, -sideY), axis) };

                Point At(int x, int y) => new Point(
                    Coordinate(x, popupSize.Width, targetSize.Width),
                    Coordinate(y, popupSize.Height, targetSize.Height));

                double Coordinate(int side, double popupLength, double targetLength) =>
                    side < 0 ? -popupLength : side > 0 ? targetLength : align * (targetLength - popupLength);
            };
        }
    }
}
