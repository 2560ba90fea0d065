// Stand-in for DOTween (DG.Tweening): the fades, colour tweens and moves the game starts on its Texts, Images, CanvasGroups, materials,
// sprites and transforms, with SetDelay, SetEase and OnComplete; a hidden "[DOTween]" object runs them each frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {

public enum Ease {
    Linear,
    OutCubic
}

public delegate void TweenCallback();

public class Tween {
    internal Object target;
    internal float duration;
    internal float delay;
    internal float elapsed;
    /// <summary>
    /// New tweens start with linear easing in this stub, whereas DOTween's default ease is OutQuad;
    /// only Linear and OutCubic exist here.
    /// </summary>
    internal Ease ease = Ease.Linear;
    internal TweenCallback onComplete;
    internal System.Func<System.Action<float>> start;
    internal System.Action<float> apply;

    public Tween SetDelay(float delay) {
        this.delay = delay;
        return this;
    }

    public Tween SetEase(Ease ease) {
        this.ease = ease;
        return this;
    }

    public Tween OnComplete(TweenCallback action) {
        onComplete = action;
        return this;
    }

    internal float Evaluate(float t) {
        if (ease == Ease.OutCubic)
            return 1f - (1f - t) * (1f - t) * (1f - t);
        return t;
    }
}

public static class DOTween {
    private static readonly List<Tween> tweens = new List<Tween>();
    private static DOTweenComponent runner;

    static DOTween() {
        Engine.OnReset += tweens.Clear;
    }

    private class DOTweenComponent : MonoBehaviour {
        void Update() {
            Advance(Time.deltaTime);
        }
    }

    private static Tween Run(Object target, float duration, System.Func<System.Action<float>> start) {
        Tween tween = new Tween { target = target, duration = duration, start = start };
        // A zero or negative duration applies the end value at once and never queues the tween, so
        // a SetDelay or OnComplete chained on afterwards never takes effect. DOTween still honours
        // the delay on such a tween, completes it and calls its OnComplete.
        if (duration <= 0f) {
            start()(1f);
            return tween;
        }
        if (!runner) {
            GameObject go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideAndDontSave;
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenComponent>();
        }
        tweens.Add(tween);
        return tween;
    }

    private static void Advance(float deltaTime) {
        foreach (Tween tween in tweens.ToArray()) {
            if (!tweens.Contains(tween))
                continue;
            if (!tween.target) {
                tweens.Remove(tween);
                continue;
            }
            float step = deltaTime;
            if (tween.delay > 0f) {
                tween.delay -= step;
                if (tween.delay > 0f)
                    continue;
                step = -tween.delay;
                tween.delay = 0f;
            }
            if (tween.apply == null)
                tween.apply = tween.start();
            tween.elapsed += step;
            if (tween.elapsed >= tween.duration)
                Complete(tween);
            else
                tween.apply(tween.Evaluate(tween.elapsed / tween.duration));
        }
    }

    private static void Complete(Tween tween) {
        tweens.Remove(tween);
        (tween.apply ?? tween.start())(1f);
        if (tween.onComplete != null)
            tween.onComplete();
    }

    private static int Kill(Object target, bool complete) {
        List<Tween> killed = tweens.FindAll(tween => tween.target == target);
        foreach (Tween tween in killed) {
            if (complete)
                Complete(tween);
            else
                tweens.Remove(tween);
        }
        return killed.Count;
    }

    private static float Lerp(float from, float to, float t) {
        return from + (to - from) * t;
    }

    private static Color Lerp(Color from, Color to, float t) {
        return new Color(Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t));
    }

    private static Color WithAlpha(Color color, float alpha) {
        color.a = alpha;
        return color;
    }

    public static Tween DOFade(this Graphic target, float endValue, float duration) {
        return Run(target, duration, () => {
            float from = target.color.a;
            return t => target.color = WithAlpha(target.color, Lerp(from, endValue, t));
        });
    }

    public static Tween DOFade(this CanvasGroup target, float endValue, float duration) {
        return Run(target, duration, () => {
            float from = target.alpha;
            return t => target.alpha = Lerp(from, endValue, t);
        });
    }

    public static Tween DOFade(this Material target, float endValue, float duration) {
        return Run(target, duration, () => {
            float from = target.GetColor("_Color").a;
            return t => target.SetColor("_Color", WithAlpha(target.GetColor("_Color"), Lerp(from, endValue, t)));
        });
    }

    public static Tween DOFade(this SpriteRenderer target, float endValue, float duration) {
        return Run(target, duration, () => {
            float from = target.color.a;
            return t => target.color = WithAlpha(target.color, Lerp(from, endValue, t));
        });
    }

    public static Tween DOColor(this Graphic target, Color endValue, float duration) {
        return Run(target, duration, () => {
            Color from = target.color;
            return t => target.color = Lerp(from, endValue, t);
        });
    }

    public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration) {
        return Run(target, duration, () => {
            Color from = target.color;
            return t => target.color = Lerp(from, endValue, t);
        });
    }

    public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration) {
        return Run(target, duration, () => {
            Vector3 from = target.localPosition;
            return t => target.localPosition = from + (endValue - from) * t;
        });
    }

    public static int DOKill(this Component target, bool complete = false) {
        return Kill(target, complete);
    }

    // Nothing pauses a tween here, so the target's tweens are already playing.
    public static int DOPlay(this Transform target) {
        return tweens.FindAll(tween => tween.target == target).Count;
    }

    public static int DOPlay(this SpriteRenderer target) {
        return tweens.FindAll(tween => tween.target == target).Count;
    }
}

}
