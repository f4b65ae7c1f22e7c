/*
 * Erasing mode that removes whole ink strokes the eraser touches. On a single-device down it
 * snapshots every ink on the slide and its stroke. Each move of the main device hit-tests the last
 * few eraser points against those strokes, hides the inks it hits, marks them for deletion and
 * drags an eraser mask along. On device up the marked inks still on the slide are removed in one
 * undoable step and made visible again so undo restores them. After all devices are up, the mask's
 * own undo step is added. A cursor element follows the pointer and fades out after 500 ms without
 * movement.
 */
using System;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using Sytazo.Paint.Settings;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Windows.Input;
using Sytazo.Windows.Threading;
using System.Windows.Ink;
using System.Collections.Generic;

namespace Sytazo.Paint.Inks
{
    public class LassoEraserMode : Mode, IEraserMode
    {
        /// <summary>
        /// Hit-testing uses only the most recent points, so each test covers the short path since
        /// the last few moves rather than the whole drag.
        /// </summary>
        private static readonly int MaxPoints = 3;

        public LassoEraserMode()
        {
            EraserCursor = MakeDefaultCursorElement(default);
            // Runs HideEraserCursor after 500 ms unless another cursor move restarts it.
            _autoHideEraserTask = new DispatcherTask(500, HideEraserCursor);
        }

        protected PointEraserBoardSettings PointEraserBoardSettings => CurrentSlide.GetSettings<PointEraserBoardSettings>();

        /// <summary>
        /// 橡皮检测点集合
        /// </summary>
        private List<Point> _points;

        /// <summary>
        /// Snapshot of the slide's inks taken at device down; hit strokes are matched against it by
        /// reference.
        /// </summary>
        private Ink[] _inkArray;

        private List<Ink> _inksToDelete;

        /// <summary>
        /// 橡皮蒙版
        /// </summary>
        private EraserMask _eraserMask;

        /// <summary>
        /// 所有墨迹存放的集合
        /// </summary>
        private StrokeCollection _strokeCollection;

        public FrameworkElement EraserCursor { get; set; }

        private readonly DispatcherTask _autoHideEraserTask;

        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            // 已有手指在擦除时，保留这次擦除已隐藏、待删除的墨迹
            if (GetDeviceCount() > 1)
            {
                base.OnDeviceDown(e);
                return;
            }

            // Each new single-device gesture rebuilds the point path, the deletion list and the
            // stroke snapshot from the inks currently on the slide.
            _inksToDelete = new List<Ink>();
            _points = new List<Point>();
            _strokeCollection = new StrokeCollection();
            var inks = CurrentSlide.Elements.OfType<Ink>().ToArray();
            _inkArray = inks;
            foreach (var ink in inks)
            {
                //获取墨迹的墨迹Stroke
                var stroke = ink.InnerStroke;
                _strokeCollection.Add(stroke);
            }

            //单指的时候去初始化橡皮蒙版
            if (GetDeviceCount() == 1)
            {
                // The mask is recreated for each single-device gesture.
                _eraserMask = new EraserMask(CurrentSlide);
            }

            base.OnDeviceDown(e);
        }

        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            // Only the main device erases; moves from other devices are ignored entirely,
            // including for the cursor.
            int? id = GetMainDeviceId();
            if (e.Id != id)
            {
                return;
            }
            var point = e.Position;
            MoveEraserCursorTo(point);

            _points.Add(point);
            //获取与该橡皮相交的墨迹
            foreach (var stroke in _strokeCollection.HitTest(_points, new EllipseStylusShape(PointEraserBoardSettings.PointEraserSize.Width, PointEraserBoardSettings.PointEraserSize.Height)))
            {
                //将相交的墨迹进行遍历删除
                foreach (var ink in _inkArray)
                {
                    // Requiring the ink to still be on the slide skips inks removed since the
                    // snapshot; removing the stroke from the collection means a hidden ink is hit
                    // and listed only once.
                    if (stroke == ink.InnerStroke && CurrentSlide.Contains(ink))
                    {
                        ink.Visibility = Visibility.Hidden;
                        _inksToDelete.Add(ink);//添加要删除的墨迹集合
                        _strokeCollection.Remove(stroke);
                    }
                }
            }

            //控制橡皮运动的点的集合不超过 MaxPoints 个
            if (_points.Count > MaxPoints)
            {
                // With 5 points and MaxPoints 3, the two oldest are dropped and the last 3 are
                // kept.
                _points.RemoveRange(0, _points.Count - MaxPoints);
            }

            _eraserMask?.MoveTexture(point, PointEraserBoardSettings.PointEraserSize);

            base.OnDeviceMove(e);
        }

        protected override void OnDeviceHover(ModeInputEventArgs e)
        {
            MoveEraserCursorTo(e.Position);
        }

        protected override void OnDeviceUp(ModeInputEventArgs e)
        {
            //变量_inksToDelete的墨迹集合(这些是要删除的),删除所有墨迹里存在_inksToDelete的墨迹
            if (_inksToDelete.Any())
            {
                //要删除的墨迹
                var removedInk = _inksToDelete.Where(ink => CurrentSlide.Contains(ink))
                    .ToList();

                // Inks leave the slide before their visibility is restored, so the visible state
                // is what the undo operation puts back.
                CurrentSlide.Remove(removedInk);
                foreach (var ink in removedInk)
                {
                    ink.Visibility = Visibility.Visible;
                }

                var operation = new RemoveElementsOperation(CurrentSlide, removedInk);
                CurrentSlide.GetUndoRedoProvider().Insert(operation);
            }

            if (GetDeviceCount() == 0)
            {
                // The mask's undo step is added only when no device remains down, so a
                // multi-finger erase yields one mask operation.
                var eraserMaskOperation = _eraserMask?.CreateUndoRedo();
                if (eraserMaskOperation != null)
                {
                    CurrentSlide.GetUndoRedoProvider().Insert(eraserMaskOperation);
                }
            }

            base.OnDeviceUp(e);
        }

        protected override void OnSwitchOn()
        {
            base.OnSwitchOn();

            // The system cursor is hidden because EraserCursor is drawn in its place.
            CurrentSlide.Cursor = Cursors.None;
            CurrentSlide.MouseLeave += CurrentSlide_MouseLeave;
        }

        protected override void OnSwitchOff()
        {
            base.OnSwitchOff();

            CurrentSlide.RemoveUtilities(EraserCursor);
            CurrentSlide.ClearValue(FrameworkElement.CursorProperty);
            CurrentSlide.MouseLeave -= CurrentSlide_MouseLeave;
            // With the mask dropped, moves do nothing to a mask until the next device down creates
            // one.
            _eraserMask = null;
        }

        public static FrameworkElement MakeDefaultCursorElement(Size pointEraserSize)
        {
            return null;
        }

        private void UpdateEraserCursor()
        {
            EraserCursor.Width = PointEraserBoardSettings.PointEraserSize.Width;
            EraserCursor.Height = PointEraserBoardSettings.PointEraserSize.Height;
        }

        private void MoveEraserCursorTo(Point point)
        {
            // The cursor joins the utility layer on the first move after it was taken off, for
            // example when the mouse left the slide, and its size is refreshed from the settings
            // then.
            if (VisualTreeHelper.GetParent(EraserCursor) == null)
            {
                CurrentSlide.AddUtilities(EraserCursor);
                UpdateEraserCursor();
            }
            // The running fade-out animation must be cleared first, or its animated value would
            // override the local opacity of 1.
            EraserCursor.BeginAnimation(UIElement.OpacityProperty, null);
            EraserCursor.Opacity = 1;
            var translateTransform = EraserCursor.RenderTransform as TranslateTransform;
            if (translateTransform == null)
            {
                translateTransform = new TranslateTransform();
                EraserCursor.RenderTransform = translateTransform;
            }
            // Offsets by half the eraser size so the cursor is centred on the point.
            translateTransform.X = point.X - PointEraserBoardSettings.PointEraserSize.Width / 2;
            translateTransform.Y = point.Y - PointEraserBoardSettings.PointEraserSize.Height / 2;
            _autoHideEraserTask.Restart();
        }
        private void CurrentSlide_MouseLeave(object sender, MouseEventArgs e)
        {
            CurrentSlide.RemoveUtilities(EraserCursor);

        }

        private void HideEraserCursor()
        {
            // While the left mouse button is held the cursor stays visible, and the check is
            // retried after another 500 ms.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                _autoHideEraserTask.Restart();
                return;
            }
            var doubleAnimation = new DoubleAnimation
            {
                To = 0,
                Duration = TimeSpan.FromMilliseconds(200)
            };
            // The fade leaves the cursor in the visual tree at opacity 0; the next move clears the
            // animation and shows it again.
            EraserCursor.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
        }
    }
}
