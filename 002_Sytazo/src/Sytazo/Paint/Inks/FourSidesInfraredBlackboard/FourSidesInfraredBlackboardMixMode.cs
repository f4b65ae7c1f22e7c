/*
 * Routes each input device to one of three inner modes: a soft pen, an eraser, or a screen mode
 * supplied by the caller. On down, a touch point with an id of 256 or more goes to the eraser when
 * the eraser-gesture callback approves, otherwise to the pen. Any other device goes to the eraser
 * by the same test, otherwise to the screen mode. Eraser and pen ids are recorded so that move and
 * up follow the mode chosen at down, and unrecorded ids fall through to the screen mode.
 * OnSwitchOn must run first: it loads the gesture settings and gives each inner mode the current
 * slide and hit-test controller through its proxy.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Input;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Sytazo.Paint.Inks.FourSidesInfraredBlackboard
{
	public class FourSidesInfraredBlackboardMixMode : Mode
	{
		public const int BlackboardTouchPointIDOffset = 256;
		private readonly SoftPenMode _penMode;
		private readonly ModeControllerOperationProxy _penModeProxy;
		private readonly EraserMode _eraserMode;
		private readonly ModeControllerOperationProxy _eraserModeProxy;
		private readonly Mode _screenMode;
		private readonly ModeControllerOperationProxy _screenModeProxy;
		private EraserGestureSettings _eraserGestureSettings;
		private bool _isElementInteractionEnabled;

		/// <summary>
		/// The defaults turn off element interaction and hide the touch cursor.
		/// </summary>
		public FourSidesInfraredBlackboardMixMode(Mode screenMode)
			: this(screenMode, new ModeSettings { IsElementInteractionEnabled = false, IsTouchCursorVisible = false })
		{ }

		public FourSidesInfraredBlackboardMixMode(Mode screenMode, ModeSettings modeSettings)
			: base(modeSettings)
		{
			this._penMode = new SoftPenMode();
			this._penModeProxy = new ModeControllerOperationProxy(this._penMode);
			this._eraserMode = new EraserMode();
			this._eraserModeProxy = new ModeControllerOperationProxy(this._eraserMode);
			this._screenMode = screenMode;
			this._screenModeProxy = new ModeControllerOperationProxy(this._screenMode);
			this._isElementInteractionEnabled = modeSettings.IsElementInteractionEnabled;
		}

		private readonly HashSet<int> _eraserIDs = new HashSet<int>();
		private readonly HashSet<int> _penIDs = new HashSet<int>();

		protected override void OnDeviceDown(ModeInputEventArgs e)
		{
			if (e.Type == DeviceType.Touch &&e.Id >= BlackboardTouchPointIDOffset) {
				// The `== true` comparison treats a missing callback or a null result as not
				// erasing.
				if (this._eraserGestureSettings.OnIsEraserGestureByInputArgs?.Invoke(e, this.CurrentSlide) == true) {
					// The id is recorded in a finally block, so it is tracked even if the inner
					// down throws, and its later up still reaches the eraser.
					this.DoWithFinally(() => this._eraserMode.RaiseDeviceDown(e), () => this._eraserIDs.Add(e.Id));
				} else {
					this.DoWithFinally(() => this._penMode.RaiseDeviceDown(e), () => this._penIDs.Add(e.Id));
				}
			} else {
				if (this._eraserGestureSettings.OnIsEraserGestureByInputArgs?.Invoke(e, this.CurrentSlide) == true) {
					this.DoWithFinally(() => this._eraserMode.RaiseDeviceDown(e), () => this._eraserIDs.Add(e.Id));
				} else {
					// Screen ids are not recorded; their move and up events reach the screen mode
					// by falling through both set checks.
					this._screenMode.RaiseDeviceDown(e);
				}
			}
			base.OnDeviceDown(e);
		}

		protected override void OnDeviceMove(ModeInputEventArgs e)
		{
			if (this._eraserIDs.Contains(e.Id)) {
				this._eraserMode.RaiseDeviceMove(e);
			} else if (this._penIDs.Contains(e.Id)) {
				this._penMode.RaiseDeviceMove(e);
			} else {
				this._screenMode.RaiseDeviceMove(e);
			}
			base.OnDeviceMove(e);
		}

		protected override void OnDeviceUp(ModeInputEventArgs e)
		{
			if (this._eraserIDs.Contains(e.Id)) {
				// Removing the id in finally clears it even when the inner up throws, so a reused
				// id is classified afresh at its next down.
				this.DoWithFinally(() => this._eraserMode.RaiseDeviceUp(e), () => this._eraserIDs.Remove(e.Id));
			} else if (this._penIDs.Contains(e.Id)) {
				this.DoWithFinally(() => this._penMode.RaiseDeviceUp(e), () => this._penIDs.Remove(e.Id));
			} else {
				this._screenMode.RaiseDeviceUp(e);
			}
			base.OnDeviceUp(e);
		}

		protected override void OnSwitchOn()
		{
			base.OnSwitchOn();
			this._eraserGestureSettings = this.GetBoard().GetSettings< EraserGestureSettings>();
			this._penModeProxy.SetCurrentSlide(this.CurrentSlide);
			this._penModeProxy.SetHitTestController(this.HitTestController);
			this._penMode.SwitchOn();
			this._eraserModeProxy.SetCurrentSlide(this.CurrentSlide);
			this._eraserModeProxy.SetHitTestController(this.HitTestController);
			this._eraserMode.SwitchOn();
			this._screenModeProxy.SetCurrentSlide(this.CurrentSlide);
			this._screenModeProxy.SetHitTestController(this.HitTestController);
			this._screenMode.SwitchOn();

			// With element interaction on, hit testing is restored; otherwise it is disabled for
			// all three inner modes.
			if (this._isElementInteractionEnabled) {
				this.HitTestController.Restore();
				return;
			}
			this.HitTestController.Disable();
		}

		protected override void OnSwitchOff()
		{
			base.OnSwitchOff();
			this._penMode.SwitchOff();
			this._eraserMode.SwitchOff();
			this._screenMode.SwitchOff();
		}

		/// <summary>
		/// Runs action and then finallyAction in every case; an exception from action still
		/// propagates after finallyAction runs.
		/// </summary>
		private void DoWithFinally(Action action, Action finallyAction)
		{
			try
			{
				action();
			}
			finally
			{
				finallyAction();
			}
		}
	}
}
