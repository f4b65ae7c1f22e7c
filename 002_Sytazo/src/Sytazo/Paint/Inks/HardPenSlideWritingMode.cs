/*
 * Runs a pen mode that keeps an ink canvas on the current slide and turns each dried stroke
 * straight into an Ink on that slide. OnSwitchOn creates the canvas once, later re-adds and
 * restarts it, and subscribes to the slide's ink settings so changes reach the renderer.
 * OnSwitchOff stops and removes the canvas again. Drying ends only after a short wait with no
 * newer batch pending.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Geometry;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.Utility;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    public class  HardPenSlideWritingMode : WritingPenMode, IDisposable
    {
        private int _dryingCount;
        protected override void OnSwitchOn()
        {
            var slide = CurrentSlide;
            InkBoardSettings = slide.GetSettings<InkBoardSettings>();
            if (InkCanvas == null)
            {
                InkCanvas = new InkCanvas(false);
                InkCanvas.DynamicRenderer = GetDynamicRenderer(InkCanvas);
                slide.AddUtilities(InkCanvas);
                InkCanvas.Init();
                InkCanvas.StrokesCollected += InkCanvas_StrokesCollected;
            }
            else
            {
                if (!slide.ContainsUtilities(InkCanvas))
                {
                    slide.AddUtilities(InkCanvas);
                    InkCanvas.Start();
                }
            }

            InkBoardSettings.PropertyChanged += InkBoardSettings_OnPropertyChanged;
            UpdateInkBoardSettings();
            base.OnSwitchOn();
        }

        protected override void OnSwitchOff()
        {
            var slide = CurrentSlide;
            InkCanvas.Stop();
            slide.RemoveUtilities(InkCanvas);
            InkBoardSettings.PropertyChanged -= InkBoardSettings_OnPropertyChanged;
            base.OnSwitchOff();
        }

        protected virtual DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new DynamicRenderer(inkCanvas);
        }

        protected InkCanvas InkCanvas { get; set; }

        private InkBoardSettings InkBoardSettings { get; set; }

        private void InkBoardSettings_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateInkBoardSettings();
        }

        /// <summary>
        /// Each batch adds its ink at once, then waits 15 ms. Only the batch that brings
        /// _dryingCount back to zero posts EndDry on its own synchronizer at Background priority.
        /// If a second batch arrives 5 ms after the first, the first finishes at count 1 and skips,
        /// and the second ends drying.
        /// </summary>
        protected virtual async void InkCanvas_StrokesCollected(object sender, InkSynchronizer e)
        {
            foreach (var stroke in e.BeginDry())
            {
                AsInk(stroke);
            }

            _dryingCount++;
            await Task.Delay(15);
            _dryingCount--;
            if (_dryingCount == 0)
            {
                CurrentSlide.Dispatcher.InvokeAsync(() => { e.EndDry(); }, DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Skips null or empty point collections; otherwise adds one Ink to the current slide.
        /// </summary>
        protected virtual  void AsInk(InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            var spc = synchronizer.StylusPointCollection;
            if (spc == null || !spc.Any())
            {
                return;
            }

            var slide = CurrentSlide;
            var stroke = new CombinedStroke(spc, synchronizer.DrawingAttributes);
            stroke.GetGeometry(synchronizer.DrawingAttributes);

            var ink = new Ink(stroke);
            slide.Add(ink);
        }

        protected void UpdateInkBoardSettings()
        {
            InkCanvas.DynamicRenderer.UpdateInkBoardSettings(InkBoardSettings);
        }

        /// <summary>
        /// Disposes only the canvas and does not switch the mode off.
        /// </summary>
        public void Dispose()
        {
            InkCanvas?.Dispose();
        }
    }
}
