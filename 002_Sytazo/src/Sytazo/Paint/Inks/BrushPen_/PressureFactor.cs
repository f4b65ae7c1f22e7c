/*
 * Holds process-wide pen pressure. SetPressure clamps each reading to [MinValue, 1] and keeps the
 * newest ReservedPressureFactorCount values. Current returns their average, or Default when the
 * list is empty. Both paths first clear the list when more than ClearInterval has passed since the
 * last reading, so an old stroke's pressure does not carry over. Example: readings 0.4 and 0.6
 * within 300 ms give 0.5, and after a pause Current falls back to 0.5.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytazo.Paint.Inks.BrushPen_
{
	public static class PressureFactor
	{
		private static readonly Queue<float> PressureFactors;

		private static DateTime _lastPressureFactorReceivedTime;

		static PressureFactor()
		{
			PressureFactors = new Queue<float> ();
			Default = 0.5F;
			MinValue = 0.01F;
			ReservedPressureFactorCount = 5;
			ClearInterval = TimeSpan.FromMilliseconds (300);
		}

		public static float Default { get; set; }

		public static float MinValue { get; set; }

		public static float Current
		{
			get {
				UpdatePressureFactorQueue ();
				if (PressureFactors.Count == 0) {
					return Default;
				}
				return PressureFactors.Average ();
			}
		}

		public static int ReservedPressureFactorCount { get; set; }

		public static TimeSpan ClearInterval { get; set; }

		public static void SetPressure(float pressureFactor)
		{
			if (pressureFactor > 1) { pressureFactor = 1; }
			// Zero or negative readings become MinValue (0.01), so a reading is never below it.
			if (pressureFactor <= MinValue) { pressureFactor = MinValue; }

			UpdatePressureFactorQueue ();
			PressureFactors.Enqueue (pressureFactor);
			while (PressureFactors.Count > ReservedPressureFactorCount) {
				PressureFactors.Dequeue ();
			}
			_lastPressureFactorReceivedTime = DateTime.Now;
		}

		private static void UpdatePressureFactorQueue()
		{
			// Before the first reading the timestamp is DateTime.MinValue, so the difference is
			// large and the list stays cleared.
			if (DateTime.Now - _lastPressureFactorReceivedTime > ClearInterval) {
				PressureFactors.Clear ();
			}
		}
	}
}
