using System;

/// <summary>
/// One bonus picked up in a run, with the time of the pickup.
/// </summary>
[Serializable]
public class ExtraPoints {
	public float time;

	public ExtraPoints(float t) {
		time = t;
	}
}
