/*
 * Two direction input modes; warning 1591 about missing XML docs is silenced around them.
 */
#pragma warning disable 1591


public enum DirectionMode { Accelerometer, Buttons }

#pragma warning restore 1591
