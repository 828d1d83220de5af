// Stand-in for DOTween: a plain copy of only the members this game calls, not DOTween itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public enum Ease
{
    Linear,
    InSine,
    InOutSine
}

public abstract class Tween
{
    internal bool complete;

    internal abstract void Advance(float deltaTime);

    public Tween Play() => this;

    public YieldInstruction WaitForCompletion() => new YieldInstruction { done = () => complete };
}

public class Tweener : Tween
{
    Func<Vector3> get;
    Action<Vector3> set;
    Vector3 start;
    Vector3 end;
    float duration;
    float elapsed = -1;
    bool punch;
    Ease ease;

    internal Tweener(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool punch)
    {
      (this.get, this.set, this.end, this.duration, this.punch) = (get, set, end, duration, punch);
    }

    public Tweener SetEase(Ease ease)
    {
      this.ease = ease;
      return this;
    }

    internal override void Advance(float deltaTime)
    {
      if (elapsed < 0)
      {
        start = get();
        elapsed = 0;
      }
      elapsed += deltaTime;
      float t = Math.Min(1, elapsed / duration);
      float eased = ease == Ease.InSine ? 1 - MathF.Cos(t * MathF.PI / 2) : ease == Ease.InOutSine ? (1 - MathF.Cos(t * MathF.PI)) / 2 : t;
      set(punch ? start + end * MathF.Sin(eased * MathF.PI) : start + (end - start) * eased);
      complete = t >= 1;
    }
}

public class Sequence : Tween
{
    Queue<object> parts = new Queue<object>();

    public Sequence Append(Tween tween)
    {
      DOTween.runner.tweens.Remove(tween);
      parts.Enqueue(tween);
      return this;
    }

    public Sequence AppendCallback(Action callback)
    {
      parts.Enqueue(callback);
      return this;
    }

    internal override void Advance(float deltaTime)
    {
      if (parts.Peek() is Tween tween)
      {
        tween.Advance(deltaTime);
        if (!tween.complete)
        {
          return;
        }
        parts.Dequeue();
      }
      while (parts.Count > 0 && parts.Peek() is Action callback)
      {
        parts.Dequeue();
        callback();
      }
      complete = parts.Count == 0;
    }
}

// The object that moves every playing tween once a frame.
class DOTweenComponent : MonoBehaviour
{
    internal List<Tween> tweens = new List<Tween>();

    void Update()
    {
      foreach (Tween tween in tweens.ToArray())
      {
        tween.Advance(Time.deltaTime);
      }
      tweens.RemoveAll(tween => tween.complete);
    }
}

public static class DOTween
{
    internal static DOTweenComponent runner;

    public static Sequence Sequence() => Play(new Sequence());

    internal static T Play<T>(T tween) where T : Tween
    {
      if (runner == null)
      {
        runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
      }
      runner.tweens.Add(tween);
      return tween;
    }
}

public static class ShortcutExtensions
{
    public static Tweener DOMove(this RectTransform target, Vector3 endValue, float duration) =>
      DOTween.Play(new Tweener(() => target.position, value => target.position = value, endValue, duration, false));

    public static Tweener DOScale(this RectTransform target, Vector3 endValue, float duration) =>
      DOTween.Play(new Tweener(() => target.localScale, value => target.localScale = value, endValue, duration, false));

    public static Tweener DOScale(this RectTransform target, float endValue, float duration) =>
      target.DOScale(Vector3.one * endValue, duration);

    /// <summary>
    /// Here vibrato and elasticity are ignored, and the scale swings out by punch and back once
    /// along a half sine. DOTween instead vibrates vibrato times and applies elasticity.
    /// </summary>
    public static Tweener DOPunchScale(this RectTransform target, Vector3 punch, float duration, int vibrato, float elasticity) =>
      DOTween.Play(new Tweener(() => target.localScale, value => target.localScale = value, punch, duration, true));
}
