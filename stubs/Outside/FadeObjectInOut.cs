// Stand-in for the FadeObjectInOut script that the game's scripts call: a small working replacement.
using System.Collections;
using System.Linq;
using UnityEngine;

public class FadeObjectInOut : MonoBehaviour
{
    /// <summary>Fades the alpha of this object's SpriteRenderer, and those of its children, to 0 over seconds.</summary>
    public void FadeOut(float seconds)
    {
        StartCoroutine(Fade(seconds));
    }

    IEnumerator Fade(float seconds)
    {
        var renderers = Host.Tree(gameObject).Select(g => g.GetComponent<SpriteRenderer>()).Where(r => r).ToList();
        var start = renderers.Select(r => r.color.a).ToList();
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            for (int i = 0; i < renderers.Count; i++) renderers[i].color.a = start[i] * (1 - t / seconds);
            yield return null;
        }
        foreach (var r in renderers) r.color.a = 0;
    }
}
