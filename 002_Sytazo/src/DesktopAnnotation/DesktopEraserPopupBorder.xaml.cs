/*
 * Code-behind for an eraser popup that holds a slider, EraserSlide. Releasing its thumb at a value
 * of at least EraserThreshold clears the ink through the callback given by the creator. On every
 * release the slider snaps back to zero and a storyboard from the control's resources restarts.
 * Starting a new drag stops that storyboard.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using DragEventArgs = System.Windows.DragEventArgs;

namespace DesktopAnnotation;

/// <summary>
/// DesktopEraserPopupBorder.xaml 的交互逻辑
/// </summary>
public partial class DesktopEraserPopupBorder
{
    private readonly Action _clearInkCallBack;
    public const double EraserThreshold = 0.8;
    private readonly Lazy<Storyboard> _eraserStoryboard;

    public DesktopEraserPopupBorder(Action clearInkCallBack)
    {
        InitializeComponent();
        _clearInkCallBack = clearInkCallBack;
        // The storyboard is looked up on first use rather than in the constructor. No
        // thread-safety mode is needed because it is only reached from the drag handlers.
        _eraserStoryboard = new Lazy<Storyboard>(
            () => (Storyboard)FindResource("EraserStoryboard"),
            LazyThreadSafetyMode.None);
    }

    private Storyboard EraserStoryboard => _eraserStoryboard.Value;

    private async void Tracker_DragCompleted(object sender, DragCompletedEventArgs e)
    {
        // The value is read before it is reset to zero below; reading it afterwards would always
        // see 0 and never clear.
        var eraserValue = EraserSlide.Value;
        EraserStoryboard.Stop();
        EraserStoryboard.Begin();
        EraserSlide.Value = 0;

        // For example, a release at 0.5 only resets the slider, while a release at 0.8 or above
        // clears the ink 200 ms later.
        if (eraserValue < EraserThreshold)
        {
            return;
        }

        await Task.Delay(TimeSpan.FromMilliseconds(200));
        _clearInkCallBack?.Invoke();
    }

    private void Tracker_DragStarted(object sender, DragStartedEventArgs e)
    {
        EraserStoryboard.Stop();
    }
}
