// Stand-in for NGUI's widgets (no drawing): colour/alpha, sprite name, label text, a column table.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITable : MonoBehaviour
{
    public float spacing = 60f;

    // Lays the active children out in a column, from the top down.
    public void Reposition()
    {
        int row = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -row++ * spacing, 0);
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
}
