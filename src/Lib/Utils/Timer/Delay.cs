/// <summary>
/// A countdown record: TimerUtil adds deltaTime times m_ts to m_tx each frame and, once m_tx
/// reaches m_duration, removes it, which calls End to run the callback.
/// </summary>
public class Delay {

	public delegate void DelayEndedCallback();

	public float m_duration;

	public float m_ts;
	public float m_tx;

	private DelayEndedCallback m_callback;

	public Delay(float duration, DelayEndedCallback Callback) {

		m_duration = duration;
		m_callback = Callback;
		m_ts = 1;
	}

	public void End() {
		if (m_callback != null)
			m_callback.Invoke();
	}
}
