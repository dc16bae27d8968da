/*
 * While the parent Animation or a parent CPanel is playing, marks the Graphic dirty every frame so
 * the UI is rebuilt. The flags choose whether the vertices, layout or material are marked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class UIAnimationIssue : MonoBehaviour
{
    Animation anim;
    CPanel panel;

    Graphic graphic;
    
    public bool layout = false;
    public bool material = false;
    public bool vertices = true;
    
    void Awake()
    {
        anim = GetComponentInParent<Animation>();
        panel = GetComponentInParent<CPanel>();
        graphic = GetComponent<Graphic>();
    }

    void Update()
    {
        if (anim.isPlaying || (panel && panel.isPlaying))
        {
            if(vertices) graphic.SetVerticesDirty();
            if (layout) graphic.SetLayoutDirty();
            if (material) graphic.SetMaterialDirty();
        }
    }
}
