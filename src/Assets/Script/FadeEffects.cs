using System.Collections;
using UnityEngine;

// On "GoalEffects": fades the sprites of the goal effects out when the fox is released and in again once the camera zoomed in.
public class FadeEffects : MonoBehaviour
{
    public float duration = 0.5f;

    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0f));
    }

    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(1f));
    }

    IEnumerator Fade(float to)
    {
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>(true);
        float[] from = new float[sprites.Length];
        for (int i = 0; i < sprites.Length; i++)
            from[i] = sprites[i].color.a;

        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            for (int i = 0; i < sprites.Length; i++)
                SetAlpha(sprites[i], Mathf.Lerp(from[i], to, t / duration));
            yield return null;
        }
        for (int i = 0; i < sprites.Length; i++)
            SetAlpha(sprites[i], to);
    }

    static void SetAlpha(SpriteRenderer sprite, float alpha)
    {
        Color color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }
}
