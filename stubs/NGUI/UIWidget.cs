// Stand-in for NGUI's widgets (NGUI not available here): UIWidget, UILabel, UISprite, UISlicedSprite, UITexture hold the values the game sets.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    [SerializeField] protected Vector2 mSize = new Vector2(1f, 1f);
    Transform mTrans;

    public float alpha { get { return color.a; } set { color.a = value; } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
    public Vector2 relativeSize { get { return mSize; } set { mSize = value; } }

    /// <summary>
    /// Does nothing here, unlike NGUI, where widgets resize to their texture's pixel size.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public Color effectColor = Color.black;
    public int lineWidth;
    public int maxLineCount;
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }

    public string spriteName;
    public Type type = Type.Simple;
    [SerializeField] float mFill = 1f;

    public float fillAmount { get { return mFill; } set { mFill = value < 0f ? 0f : (value > 1f ? 1f : value); } }
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
