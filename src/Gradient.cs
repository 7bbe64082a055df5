/*
 * Recolors a UI Graphic's mesh with a vertical two-color gradient. ModifyMesh pulls the triangle
 * stream, ModifyVertices paints each six-vertex quad with the top and bottom colors, and the
 * stream is written back. The setters force a rebuild after changing a color, and while the alpha
 * flag is on, Update copies the Text's alpha into both gradient colors and into the Outline's
 * effect color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public bool isDoAplha;

    Text text;
    Outline outLine;
    Color outLine_color;
    [SerializeField]
    public Color32 topColor = Color.white;
    [SerializeField]
    public Color32 bottomColor = Color.black;

    /// <summary>
    /// Toggling enabled off and on makes BaseMeshEffect mark its Graphic dirty, so ModifyMesh runs
    /// again with the new colors; the other two setters do the same.
    /// </summary>
    public void SetTopBottomColor(Color top_color, Color bottom_color)
    {
        topColor = top_color;
        bottomColor = bottom_color;
        this.enabled = false;
        this.enabled = true;
    }
    public void SetTopColor(Color color)
    {
        topColor = color;
        
        this.enabled = false;
        this.enabled = true;
    }
    public void SetBottomColor(Color color)
    {
        bottomColor = color;
        this.enabled = false;
        this.enabled = true;
    }
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
        // Works on the expanded triangle stream, six vertices per quad, and replaces the whole
        // mesh with the recolored list.
        List<UIVertex> list = new List<UIVertex>();
        vh.GetUIVertexStream(list);
        ModifyVertices( list);
        vh.Clear();
        vh.AddUIVertexTriangleStream(list);
    }


    public void ModifyVertices(List<UIVertex> vertexList)
    {

        if (!IsActive())
        {
            return ;
        }
        var count = vertexList.Count;
        if (count > 0)
        {
            var uiLineInfo = vertexList[0];
            
            float bottomY = uiLineInfo.position.y;
            float topY = uiLineInfo.position.y;
            
            for (var i = 1; i < count; i++)
            {
                var y = vertexList[i].position.y;
                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }
            // For a quad ordered top-left, top-right, bottom-right, bottom-left, the stream holds
            // triangles 0,1,2 and 2,3,0, so slots 0, 1 and 5 are top corners and 2, 3 and 4 bottom
            // ones.
            for (int i = 0; i < vertexList.Count; i += 6)
            {
                if ((vertexList.Count - i) < 6)//进行判断，避免进行缺顶点的文字的转化
                {
                    break;
                }

                ChangeColor(ref vertexList, i    , topColor);
                ChangeColor(ref vertexList, i + 1, topColor);
                ChangeColor(ref vertexList, i + 2, bottomColor);
                ChangeColor(ref vertexList, i + 3, bottomColor);
                ChangeColor(ref vertexList, i + 4, bottomColor);
                ChangeColor(ref vertexList, i + 5, topColor);
            }
        }
        
    }

    void ChangeColor(ref List<UIVertex> verList, int index, Color color)
    {
        
        // UIVertex is a struct, so a copy is changed and written back; assigning
        // verList[index].color directly would not compile.
        UIVertex data = verList[index];
        data.color = (Color32)color;
        verList[index] = data;
    }
    public void DoAlpha()
    {
        isDoAplha = true;
    }
    public void EndAlpha()
    {
        isDoAplha = false;
    }
    public void Update()
    {
        // Text and Outline are looked up once and cached; only alpha is copied, RGB stays as set.
        if (isDoAplha)
        {
            if (text == null)
            {
                text =this.gameObject.GetComponent<Text>();
            }
            if (text != null)
            {
                topColor.a = ((Color32)text.color).a;
                bottomColor.a = topColor.a;
            }
            if (outLine == null)
            {
                outLine = this.gameObject.GetComponent<Outline>();
            }
            if (outLine != null && text != null)
            {
                outLine_color = outLine.effectColor;
                outLine_color.a = text.color.a;
                outLine.effectColor = outLine_color;
            }
        }
    }
}
