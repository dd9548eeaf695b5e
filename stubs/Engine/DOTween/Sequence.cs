// Stand-in for DOTween's Sequence: tweens and callbacks placed on one timeline, played together as one tween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            internal float At;
            internal Tween Tween;
            internal TweenCallback Callback;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private float _duration;
        private float _lastTime = -1f;
        private int _renderedLoop;

        internal Sequence()
            : base(Ease.Linear)
        {
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        internal void AddTween(float at, Tween tween)
        {
            if (tween == null || !tween.Active || tween.IsNested || tween == this || Rendered)
            {
                return;
            }
            tween.IsNested = true;
            DOTween.Unregister(tween);
            if (tween.Loops < 0)
            {
                tween.Loops = 1;
            }
            Add(new Entry { At = at, Tween = tween });
            _duration = Math.Max(_duration, at + tween.FullDuration);
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            if (Rendered)
            {
                return;
            }
            Add(new Entry { At = at, Callback = callback });
            _duration = Math.Max(_duration, at);
        }

        internal void AddInterval(float interval)
        {
            if (!Rendered)
            {
                _duration += Math.Max(0f, interval);
            }
        }

        internal override void Render(int loop, float local)
        {
            while (_renderedLoop < loop)
            {
                Pass(_renderedLoop, _duration);
                if (!Active)
                {
                    return;
                }
                _renderedLoop++;
                if (LoopKind == LoopType.Restart)
                {
                    RewindEntries();
                    _lastTime = -1f;
                }
            }
            Pass(loop, local);
        }

        internal override void Rewind()
        {
            RewindEntries();
            _lastTime = -1f;
            _renderedLoop = 0;
            base.Rewind();
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Entry entry in _entries)
            {
                if (entry.Tween != null)
                {
                    entry.Tween.Deactivate();
                }
            }
        }

        private void Add(Entry entry)
        {
            int index = _entries.Count;
            while (index > 0 && _entries[index - 1].At > entry.At)
            {
                index--;
            }
            _entries.Insert(index, entry);
        }

        private void Pass(int loop, float local)
        {
            float fraction = _duration > 0f ? local / _duration : 1f;
            if (IsBackwards(loop))
            {
                fraction = 1f - fraction;
            }
            float time = _duration * Evaluate(fraction);
            if (time >= _lastTime)
            {
                PassForward(time);
            }
            else
            {
                PassBackward(time);
            }
            _lastTime = time;
        }

        private void PassForward(float time)
        {
            float last = _lastTime;
            for (int i = 0; i < _entries.Count && Active; i++)
            {
                Entry entry = _entries[i];
                if (entry.At > time)
                {
                    break;
                }
                if (entry.Callback != null)
                {
                    if (entry.At > last)
                    {
                        Call(entry.Callback);
                    }
                    continue;
                }
                MoveChild(entry, time);
            }
        }

        private void PassBackward(float time)
        {
            for (int i = _entries.Count - 1; i >= 0 && Active; i--)
            {
                Entry entry = _entries[i];
                if (entry.Tween != null && entry.Tween.Rendered)
                {
                    MoveChild(entry, time);
                }
            }
        }

        private void MoveChild(Entry entry, float time)
        {
            Tween child = entry.Tween;
            float target = Math.Max(0f, Math.Min(time - entry.At, child.FullDuration));
            if (!child.Rendered || child.Position != target)
            {
                child.Goto(target);
            }
        }

        private void RewindEntries()
        {
            for (int i = _entries.Count - 1; i >= 0; i--)
            {
                Tween child = _entries[i].Tween;
                if (child != null && child.Rendered)
                {
                    child.Rewind();
                }
            }
        }
    }
}
