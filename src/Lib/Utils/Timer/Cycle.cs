/*
 * Holds the state of one repeating countdown. TimerUtil lowers m_time by deltaTime times
 * m_timeScale each frame and calls Tick, Loop and End, which forward to the optional callbacks.
 * The started callback fires inside the constructor, before the cycle is added to any list.
 */
using UnityEngine;

namespace Lib.Utils.Timer {

	public class Cycle {

		/// <summary>
		/// Seconds per period; m_time counts down from it and Loop resets it.
		/// </summary>
		public float m_frequency;
		public float m_time;

		public int m_maxLoop;
		/// <summary>
		/// Starts at 1, so with loop 3 the looped callback receives 2, then 3.
		/// </summary>
		public int m_currentLoop;

		public float m_timeScale;

		private CycleStateChangedCallback m_CycleStartedCallback;
		private CycleTickedCallback m_CycleTickedCallback;
		private CyclePerformedCallback m_CycleLoopedCallback;
		private CycleStateChangedCallback m_CycleEndedCallback;

		public Cycle(float frequency, int loop, CycleStateChangedCallback CycleStartedCallback, CycleTickedCallback CycleTickedCallback, CyclePerformedCallback CycleLoopedCallback, CycleStateChangedCallback CycleEndedCallback) {
			
			m_frequency = frequency;
			m_maxLoop = loop;
			m_time = frequency;

			m_CycleStartedCallback = CycleStartedCallback;
			m_CycleTickedCallback = CycleTickedCallback;
			m_CycleLoopedCallback = CycleLoopedCallback;
			m_CycleEndedCallback = CycleEndedCallback;

			m_currentLoop = 1;
			m_timeScale = 1;

			this.OnCycleStarted();
		}

		public bool Stoppped {
			// Exact comparison works because Stop writes exactly zero.
			get { return m_timeScale.Equals(0f); }
		}

		public void Stop() {
			m_timeScale = 0f;
		}

		public void Resume() {
			m_timeScale = 1f;
		}

		public void Loop() {

			m_time = m_frequency;
			m_currentLoop++;

			this.OnCycleLooped();
		}

		public void Tick() {
			this.OnCycleTicked();
		}

		public void End() {
			this.OnCycleEnded();
		}

		private void OnCycleStarted() {
			if (m_CycleStartedCallback != null)
				m_CycleStartedCallback.Invoke();
		}

		/// <summary>
		/// Public so callers can force a report; it passes remaining time and period for progress
		/// display.
		/// </summary>
		public void OnCycleTicked() {
			if (m_CycleTickedCallback != null)
				m_CycleTickedCallback.Invoke(m_time, m_frequency);
		}

		private void OnCycleLooped() {
			if (m_CycleLoopedCallback != null)
				m_CycleLoopedCallback.Invoke(m_currentLoop);
		}

		private void OnCycleEnded() {
			if (m_CycleEndedCallback != null)
				m_CycleEndedCallback.Invoke();
		}
	}
}
