// Stand-in for the HUDText plug-in: floating texts that show for a while and then vanish.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public class Entry
    {
        public string text;
        public Color color;
        public float expires;
    }

    readonly List<Entry> mList = new List<Entry>();

    public void Add(object obj, Color c, float stayDuration)
    {
        mList.Add(new Entry { text = obj != null ? obj.ToString() : "", color = c, expires = Time.time + stayDuration });
    }

    // The texts showing now, oldest first.
    public IEnumerable<string> Showing
    {
        get
        {
            foreach (Entry e in mList)
                if (Time.time < e.expires) yield return e.text;
        }
    }

    void Update() { mList.RemoveAll(e => Time.time >= e.expires); }
}
