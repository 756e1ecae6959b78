/*
 * Updates two UILabel components found under a parent object: a speed readout refreshed when a
 * short countdown runs out, and a race time readout refreshed on every Update call. Update
 * subtracts Time.deltaTime, so it expects one call per frame.
 */
using UnityEngine;

public class SpeedTimeHandler
{
    private const string SPEED_OBJECT_NAME = "Speedometer/SpeedLabel";
    private const string TIME_OBJECT_LABEL = "Time/TimeLabel";
    private const float SECONDS_FOR_SPEED_UPDATE = 0.01f;

    private UILabel mSpeedLabel;
    private UILabel mTimeLabel;

    private float mTimeUntilSecondsUpdate;

    public SpeedTimeHandler(GameObject _parent)
    {
        mSpeedLabel = _parent.transform.Find(SPEED_OBJECT_NAME).GetComponent<UILabel>();
        mTimeLabel = _parent.transform.Find(TIME_OBJECT_LABEL).GetComponent<UILabel>();

        mTimeUntilSecondsUpdate = SECONDS_FOR_SPEED_UPDATE;
    }

    public void Update()
    {
        mTimeUntilSecondsUpdate -= Time.deltaTime;
        if (mTimeUntilSecondsUpdate < 0
            && mSpeedLabel != null)
        {
            mSpeedLabel.text = Mathf.Floor(World.Inst.Car.CurrentSpeed * 2).ToString();
        }

        // Adds whole intervals until the countdown is positive again. For example, with 0.01 left
        // and a 0.016 s frame, the countdown reaches -0.006, the speed is shown, and one addition
        // leaves 0.004.
        while (mTimeUntilSecondsUpdate <= 0)
        {
            mTimeUntilSecondsUpdate += SECONDS_FOR_SPEED_UPDATE;
        }

        mTimeLabel.text = Format.RaceTimes(GameSessionManager.Instance.RaceTime / 1000);
	}
}
