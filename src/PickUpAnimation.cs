/*
 * Moves a pooled object from one point to another with an iTween tween, then reports the pickup
 * through a stored callback and returns its own game object to the object pool. BeginAnimation
 * saves the callback, inventory and item index that AnimationEnd reads later.
 */
using UnityEngine;
using System.Collections;
using NorriLia;
using Lit.Unity;

public class PickUpAnimation : MonoBehaviour {

    public GameObject m_MoveObject;
    public float m_time = 0.55f;

    Hashtable args;

    private PickUpCallback m_call;

    private int m_svitem;
    private CharacterInventory m_ci;

    public delegate void PickUpCallback(CharacterInventory _inventory, int _svitem);

    public void BeginAnimation(Vector3 _from, Vector3 _to, PickUpCallback _call, int _svitemIndex, CharacterInventory _ci)
    {
        m_call = _call;
        m_svitem = _svitemIndex;
        m_ci = _ci;
        args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("time", m_time);
        args.Add("delay", 0.1f);
        args.Add("looktarget", Vector3.zero);
        args.Add("loopType", "none");
        // iTween calls AnimationEnd by name on the object given as oncompletetarget and passes the
        // oncompleteparams string to it, so renaming that method breaks the callback.
        args.Add("oncomplete", "AnimationEnd");
        args.Add("oncompleteparams", "end");
        args.Add("oncompletetarget", gameObject);
        args.Add("position", _to);
        m_MoveObject.transform.position = _from;
        iTween.MoveTo(m_MoveObject, args);
    }

    public void AnimationEnd(string f)
    {
        if (m_call != null)
            m_call(m_ci, m_svitem);
        ObjectPool.Instance.ReleaseGameObject(gameObject);
    }
}
