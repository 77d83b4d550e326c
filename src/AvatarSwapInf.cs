/*
 * Contract for receiving a GameObject on avatar swap in and out.
 */
using UnityEngine;
public interface AvatarSwapInf
{
    void OnAvatarSwapIn(GameObject go);
    void OnAvatarSwapOut(GameObject go);
}
