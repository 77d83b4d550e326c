/*
 * Holds one lazily created instance with a recovery value and debug display switches. The instance
 * is made on the first read of Inst, and the private constructor blocks other instances.
 */
using UnityEngine;

public class Const {
    public float FAT_RECOVER_HP = 0.2f;

    private static Const _inst;

    private Const()
    {
    }

    public static Const Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new Const();
            }
            return _inst;
        }
    }

    public bool showTreeInfo;
    public bool showCandyInfo;
    public bool showHitInfo;
    public bool showPlaneInfo;
    public bool showEnergy2Star;
    public bool showWeaponStart;
    public bool showHotMax;

}
