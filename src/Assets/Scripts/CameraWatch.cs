/*
 * Fades scenery between this object and Target. Each frame a ray runs toward Target, and while
 * playControl.scalelevel is below 6, hits tagged 3S to 6S have their renderer grandchildren under
 * Untagged children switched to alphyShader at alpha 0.1, moved to layer 9 and listed in
 * _renderTrans. When the ray hits nothing or scalelevel reaches 6, every listed object returns to
 * layer 0 and the Standard shader at full alpha, and the list is emptied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraWatch : MonoBehaviour
{
    public Transform Target;//目标物体  
    /// <summary>
    /// Holds the objects faded so far; only the restore branch in Update empties it.
    /// </summary>
    List<Transform> _renderTrans = new List<Transform>();
    Transform _tempTran;
    Renderer _tempRenderer;
    public PlayControl playControl;
    public Shader shader;
    public Shader alphyShader;
    void Start()
    {
        // Replaces any inspector value with the built-in Standard shader, which is used to restore
        // full opacity.
        shader = Shader.Find("Standard");
    }


    void Update()
    {
        Vector3 Dir = (Target.position - this.transform.position).normalized;//计算了方向  
        Vector3 origion = this.transform.position;
        float range = Vector3.Distance(origion, Target.position);
        Debug.DrawLine(origion, Target.position, Color.red);//摄像机到目标物体画一条线  

        RaycastHit[] _raycastAll = Physics.RaycastAll(origion, Dir, range);

        // While the ray hits anything, faded objects stay faded even if they no longer block the
        // view; they all return together once nothing is hit.
        if (_raycastAll.Length > 0 && playControl.scalelevel < 6)
        {

            for (int i = 0; i < _raycastAll.Length; i++)
            {
                if (_raycastAll[i].collider.gameObject.tag == "3S" || _raycastAll[i].collider.gameObject.tag == "4S" || _raycastAll[i].collider.gameObject.tag == "5S" || _raycastAll[i].collider.gameObject.tag == "6S")
                {
                    foreach (Transform item in _raycastAll[i].collider.transform)
                    {
                        if (item.tag == "Untagged")
                        {
                            foreach (Transform child in item)
                            {
                                if (child.tag == "Untagged" && child.GetComponent<Renderer>() != null && child.gameObject.layer != 9)
                                {
                                    // Layer 9 marks an object as already faded, so it is not faded
                                    // or added to the list twice.
                                    child.gameObject.layer = 9;
                                    _tempRenderer = child.GetComponent<Renderer>();
                                    _renderTrans.Add(child);
                                    SetMaterialsColor(_tempRenderer, 0.1f);
                                }
                            }
                        }
                    }
                }

            }
        }
        else
        {
            if (_renderTrans.Count > 0)
            {
                for (int i = 0; i < _renderTrans.Count; i++)
                {
                    _tempTran = _renderTrans[i];

                    _renderTrans[i].gameObject.layer = 0;

                    _tempRenderer = _tempTran.GetComponent<Renderer>();
                    SetMaterialsColor(_tempRenderer, 1f);

                }
                _renderTrans.Clear();
            }
        }

    }
    IEnumerator MaterialColorBack()
    {
        yield return new WaitForSeconds(1);
    }

    private void SetMaterialsColor(Renderer _renderer, float Transpa)
    {
        // Renderer.materials returns per-renderer material instances, so the fade affects only
        // this renderer; the count comes from sharedMaterials, which has the same length.
        int mNum = _renderer.sharedMaterials.Length;
        // Alpha values below 0.8 switch to the transparent shader, and higher values restore the
        // Standard shader found in Start.
        if (Transpa < 0.8f)
        {
            for (int i = 0; i < mNum; i++)
            {
                _renderer.materials[i].shader = alphyShader;
                Color mColor = _renderer.materials[i].color;
                mColor.a = Transpa;
                _renderer.materials[i].SetColor("_Color", mColor);
            }
        }
        else
        {

            for (int i = 0; i < mNum; i++)
            {
                _renderer.materials[i].shader = shader;
                Color mColor = _renderer.materials[i].color;
                mColor.a = Transpa;
                _renderer.materials[i].SetColor("_Color", mColor);
            }
        }
    }

}
