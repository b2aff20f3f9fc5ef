using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton kept across scenes that sets normal, stopped and slow time and tells listeners the new
/// time scale.
/// </summary>
public class GameTimeManager : PersistentSingleton<GameTimeManager>
{
    public event Action<float> OnGameTimeChange;

    Coroutine slowing;

    void Awake()
    {
        KeepFirst();
    }

    void setTime(float timeScale)
    {
        Time.timeScale = timeScale;
        if (OnGameTimeChange != null) OnGameTimeChange(timeScale);
    }

    public void normalTime()
    {
        Time.fixedDeltaTime = 0.02f;
        setTime(1f);
    }

    public void StopTime()
    {
        setTime(0f);
    }

    /// <summary>
    /// Only while the Slow setting is on. The physics step shrinks with the time scale, and normal
    /// time comes back after duration real seconds unless time was stopped meanwhile.
    /// </summary>
    public void slowTime(float duration)
    {
        if (!PlayerPersistentData.instance.Slow) return;
        if (slowing != null) StopCoroutine(slowing);
        Time.fixedDeltaTime = 0.02f * 0.2f;
        setTime(0.2f);
        slowing = StartCoroutine(coroSlow(duration));
    }

    IEnumerator coroSlow(float duration)
    {
        yield return new WaitForSecondsRealtime(duration);
        if (Time.timeScale != 0f)
        {
            normalTime();
        }
    }
}
