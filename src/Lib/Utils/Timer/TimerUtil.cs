/*
 * Scene-wide singleton that advances every registered Cycle and Delay once per VUpdate using
 * scaled Time.deltaTime, and removes each when it finishes. Create methods construct and register;
 * RemoveCycle and RemoveDelay fire the end callback before unregistering, while SilentRemoveCycle
 * and RemoveDelay with callback false skip it. Awake must run before any Create call, because it
 * builds the lists.
 */
using System.Collections.Generic;
using UnityEngine;

using Lib.GameEngine.States;

namespace Lib.Utils.Timer {

	public class TimerUtil : PausableBehaviour {

		public static TimerUtil instance;

		private IList<Cycle> m_cycles;
		private IList<Delay> m_delays;

		internal void Awake() {
			
			instance = this;

			m_cycles = new List<Cycle>();
			m_delays = new List<Delay>();
		}

		internal override void VUpdate() {

			base.VUpdate();

			this.ProcessCycles();
			this.ProcessDelays();
		}

		private void ProcessCycles() {

			// Iterating backwards keeps indices valid when RemoveCycle deletes the current entry.
			for (int _i = m_cycles.Count - 1; _i > -1; _i--) {

				Cycle _currentCycle = m_cycles[_i];

				_currentCycle.m_time -= Time.deltaTime * _currentCycle.m_timeScale;

				if (_currentCycle.m_time <= 0f) {

					_currentCycle.m_time = 0f;
					_currentCycle.Tick();

					// With frequency 1 and loop 2: ticks for one second, a final tick at time 0,
					// Loop to loop 2, another second, then removal with End.
					if (_currentCycle.m_currentLoop >= _currentCycle.m_maxLoop) {
						this.RemoveCycle(_currentCycle);
					} else {
						_currentCycle.Loop();
					}

				} else if (!_currentCycle.Stoppped) {
					// Only running cycles tick while counting down; a stopped one keeps its time
					// and stays silent until resumed.
					_currentCycle.Tick();
				}
			}
		}

		private void ProcessDelays () {

			for (int _i = m_delays.Count - 1; _i > -1; _i--) {

				Delay _delay = m_delays[_i];

				_delay.m_tx += Time.deltaTime * _delay.m_ts;

				if (_delay.m_tx >= _delay.m_duration) {
					this.RemoveDelay(_delay);
				}
			}

		}

		public Delay CreateDelay(float time, Delay.DelayEndedCallback Callback) {

			Delay _delay = new Delay(time, Callback);

			m_delays.Add(_delay);

			return _delay;
		}

		public Cycle CreateCycle(float frequency, int loop, CycleStateChangedCallback CycleStarted, CycleTickedCallback CycleTicked, CyclePerformedCallback CycleLooped, CycleStateChangedCallback CycleEnded) {

			Cycle _cycle = new Cycle(frequency, loop, CycleStarted, CycleTicked, CycleLooped, CycleEnded);

			m_cycles.Add(_cycle);

			return _cycle;
		}

		public void RemoveCycle(Cycle cycle) {
			cycle.End();
			if (m_cycles.Contains(cycle)) {
				m_cycles.Remove(cycle);
			}
		}

		public void RemoveDelay(Delay delay, bool callback = true) {

			if (callback) {
				delay.End();
			}

			if (m_delays.Contains(delay)) {
				m_delays.Remove(delay);
			}
		}

		public void SilentRemoveCycle(Cycle cycle) {

			if (m_cycles.Contains(cycle)) {
				m_cycles.Remove(cycle);
			}

		}

	}
}
