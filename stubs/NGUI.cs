// Stand-in for the NGUI widget kit: widgets keep their fields (there is no renderer), grids lay
// their children out, scroll views reset, tweens move from their start to their end value.
// Only the members the game and its host call.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100, height = 100;
    /// <summary>Placeholder art has no size, so the widget keeps its own.</summary>
    public void MakePixelPerfect() { }
}
public class UILabel : UIWidget { public string text = string.Empty; }
public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public float fillAmount = 1;
}
public class UI2DSprite : UIWidget { }

public class UIPanel : MonoBehaviour { public Vector2 clipOffset; }
public class UIScrollView : MonoBehaviour
{
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
        panel.clipOffset = Vector2.zero;
    }
}
/// <summary>Lays its active children out in a column, by index.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200, cellHeight = 200;
    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform.Cast<Transform>().Where(t => t.gameObject.activeSelf))
            child.localPosition = new Vector3(0, -cellHeight * i++, 0);
    }
}

public static class UICamera { public static Vector2 lastEventPosition; }

/// <summary>Runs in real time, as NGUI's tweens do by default.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    float factor, direction;
    public void ResetToBeginning() { factor = 0; Sample(0); }
    public void PlayForward() { direction = 1; }
    public void PlayReverse() { direction = -1; }
    void Update()
    {
        if (direction == 0) return;
        factor = Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / duration);
        Sample(factor);
        if (factor == 0 || factor == 1) direction = 0;
    }
    protected abstract void Sample(float f);
}
public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}
public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    protected override void Sample(float f)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color.a = from + (to - from) * f;
    }
}
