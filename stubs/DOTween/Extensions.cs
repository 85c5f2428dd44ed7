// Stand-in for DOTween's settings (SetEase, SetDelay, SetLoops, OnComplete, Play, Kill,
// WaitForCompletion) and the shortcut tweens the game calls on transforms and UI.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            // The delay is taken even after the tween has started, which shifts the rest of its
            // timeline; DOTween ignores SetDelay once a tween has started.
            t.m_Delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // The count is stored as given. With 0 the tween jumps to its end value as soon as its
            // delay is over, where DOTween treats 0 as 1 loop. Any negative count loops forever
            // here, as -1 does in DOTween.
            t.m_Loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // Counts of 0 and below behave as in the one-argument overload.
            t.m_Loops = loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play from their creation; Play only returns the tween.</summary>
        public static T Play<T>(this T t) where T : Tween => t;

        /// <summary>Null-safe, as DOTween's is.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);

        /// <summary>
        /// Gives a CustomYieldInstruction that is polled each frame, where DOTween returns a
        /// YieldInstruction from a coroutine it runs. In both, the wait ends when the tween
        /// completes or is killed.
        /// </summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenYield(t);
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(object target, float duration, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end) =>
            DOTween.Add(new Tweener(target, duration, () => { Vector3 from = get(); return p => set(from + (end - from) * p); }));

        static Tweener Float(object target, float duration, System.Func<float> get, System.Action<float> set, float end) =>
            DOTween.Add(new Tweener(target, duration, () => { float from = get(); return p => set(from + (end - from) * p); }));

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, end);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            Vector(t, duration, () => t.position, v => t.position = v, end);

        public static Tweener DOMoveX(this Transform t, float end, float duration) =>
            Float(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), end);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            Vector(t, duration, () => t.localPosition, v => t.localPosition = v, end);

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            Float(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end);

        /// <summary>
        /// Reads and sets localRotation and moves each Euler angle straight to its end value.
        /// DOTween's DORotate works on the world rotation and by default turns the shortest way
        /// round.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            Vector(t, duration, () => t.localRotation.m_Euler, v => t.localRotation = Quaternion.Euler(v), end);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
            Vector(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, end);

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) =>
            Float(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), end);

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
            Float(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), end);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration) =>
            Vector(t, duration, () => t.sizeDelta, v => t.sizeDelta = v, end);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            Float(g, duration, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end);

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            Float(g, duration, () => g.alpha, a => g.alpha = a, end);

        /// <summary>Types the string over the duration.</summary>
        public static Tweener DOText(this Text text, string end, float duration, bool richTextEnabled = true) =>
            DOTween.Add(new Tweener(text, duration, () => p => text.text = end.Substring(0, (int)System.Math.Round(end.Length * p))));

        public static int DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);
    }
}
