// Stand-in for the DOTween tween library: the DO... shortcuts on Transform, renderers, UI and Camera.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Vector3 lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.make(t, duration, () => { Vector3 s = t.position; return k => t.position = lerp(s, endValue, k); });
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration)
		{
			return DOTween.make(t, duration, () => { float s = t.position.y; return k => { Vector3 p = t.position; p.y = s + (endValue - s) * k; t.position = p; }; });
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.make(t, duration, () => { Vector3 s = t.localPosition; return k => t.localPosition = lerp(s, endValue, k); });
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return DOTween.make(t, duration, () => { float s = t.localPosition.y; return k => { Vector3 p = t.localPosition; p.y = s + (endValue - s) * k; t.localPosition = p; }; });
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.make(t, duration, () => { Vector3 s = t.localScale; return k => t.localScale = lerp(s, endValue, k); });
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(Vector3.one * endValue, duration); }

		/// <summary>
		/// The mode argument is not read by DORotate or DOLocalRotate: this stub always rotates
		/// each euler axis by its shortest way, while in DOTween the RotateMode picks how the
		/// rotation is done.
		/// </summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return rotate(t, endValue, duration, false); }
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return rotate(t, endValue, duration, true); }

		// RotateMode.Fast: euler angles, each axis by its shortest way.
		static Tweener rotate(Transform t, Vector3 end, float duration, bool local)
		{
			return DOTween.make(t, duration, () =>
			{
				Vector3 s = (local ? t.localRotation : t.rotation).eulerAngles;
				Vector3 c = new Vector3(shortest(end.x, s.x), shortest(end.y, s.y), shortest(end.z, s.z));
				return k => { Quaternion q = Quaternion.Euler(s + c * k); if (local) t.localRotation = q; else t.rotation = q; };
			});
		}

		static float shortest(float e, float s)
		{
			if (e > 360) e %= 360;
			float c = e - s, a = Math.Abs(c);
			return a > 180 ? (c > 0 ? a - 360 : 360 - a) : c;
		}

		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			elasticity = Mathf.Clamp01(elasticity);
			float strength = punch.magnitude;
			float[] durs = durations(duration, vibrato);
			int n = durs.Length;
			float decay = strength / n;
			Vector3[] tos = new Vector3[n];
			for (int i = 0; i < n - 1; i++)
			{
				tos[i] = i == 0 ? punch : i % 2 != 0 ? -Vector3.ClampMagnitude(punch, strength * elasticity) : Vector3.ClampMagnitude(punch, strength);
				strength -= decay;
			}
			return offsets(t, duration, tos, durs, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v));
		}

		public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
		{
			float[] durs = durations(duration, vibrato);
			int n = durs.Length;
			float decay = strength / n, ang = UnityEngine.Random.Range(0f, 360f);
			Vector3[] tos = new Vector3[n];
			for (int i = 0; i < n - 1; i++)
			{
				if (i > 0) ang = ang - 180 + UnityEngine.Random.Range(-randomness, randomness);
				float r = ang * Mathf.Deg2Rad;
				tos[i] = new Vector3((float)Math.Cos(r) * strength, (float)Math.Sin(r) * strength, 0);
				strength -= decay;
			}
			return offsets(t, duration, tos, durs, () => t.localPosition, v =>
			{
				if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
				t.localPosition = v;
			});
		}

		// Shake/punch steps: vibrato*duration steps (at least 2), longer as they go, summing to duration.
		static float[] durations(float duration, int vibrato)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			float[] d = new float[n];
			float sum = 0;
			for (int i = 0; i < n; i++) sum += d[i] = duration * (i + 1) / n;
			for (int i = 0; i < n; i++) d[i] *= duration / sum;
			return d;
		}

		// Moves through offsets from the start value, one eased step each, ending on the start value.
		static Tweener offsets(Transform t, float duration, Vector3[] tos, float[] durs, Func<Vector3> get, Action<Vector3> set)
		{
			Tweener tw = null;
			tw = DOTween.make(t, duration, () =>
			{
				Vector3 s = get();
				return p =>
				{
					float e = p * duration;
					int i = 0;
					Vector3 from = Vector3.zero;
					while (i < tos.Length - 1 && e > durs[i]) { e -= durs[i]; from = tos[i]; i++; }
					float k = durs[i] > 0 ? Math.Min(1, e / durs[i]) : 1;
					set(s + lerp(from, tos[i], DOTween.Eval(tw.ease, k)));
				};
			}, true);
			return tw;
		}

		// The path starts at the position the target has when the tween starts; constant speed along it.
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
		{
			Tweener tw = null;
			tw = DOTween.make(t, duration, () =>
			{
				List<Vector3> l = new List<Vector3> { t.position };
				l.AddRange(path);
				Vector3[] w = l.ToArray();
				int n = w.Length - 1;
				Func<float, Vector3> at = perc =>
				{
					int sec = Math.Max(0, Math.Min((int)Math.Floor(perc * n), n - 1));
					float u = perc * n - sec;
					Vector3 b = w[sec], c = w[sec + 1];
					if (pathType == PathType.Linear) return lerp(b, c, u);
					Vector3 a = sec == 0 ? w[1] : w[sec - 1], d = sec + 2 > n ? c + (c - b) : w[sec + 2];
					return ((b * 3 - a - c * 3 + d) * (u * u * u) + (a * 2 - b * 5 + c * 4 - d) * (u * u) + (c - a) * u + b * 2) * 0.5f;
				};
				int m = Math.Max(1, (n + 1) * resolution);
				float[] len = new float[m + 1];
				for (int i = 1; i <= m; i++) len[i] = len[i - 1] + Vector3.Distance(at((i - 1) / (float)m), at(i / (float)m));
				Func<float, float> constant = perc =>
				{
					if (len[m] <= 0) return perc;
					float goal = perc * len[m];
					int i = 1;
					while (i < m && len[i] < goal) i++;
					float seg = len[i] - len[i - 1];
					return (i - 1 + (seg > 0 ? (goal - len[i - 1]) / seg : 0)) / m;
				};
				return k =>
				{
					Vector3 p = at(constant(k));
					t.position = p;
					// The pathMode argument is never read: when SetLookAt is used, the orientation
					// is always the side-scroller one below, turning about z and flipping y to 180
					// when moving left, while in DOTween the PathMode decides how SetLookAt
					// orients the target.
					if (tw.lookAhead < 0) return;
					float ahead = k + tw.lookAhead;
					Vector3 la = at(ahead > 1 ? 1.00001f : constant(ahead));
					float z = (float)Math.Atan2(la.y - p.y, la.x - p.x) * Mathf.Rad2Deg, y = la.x < p.x ? 180 : 0;
					if (z < 0) z += 360;
					if (z > 90 && z < 270) z = 180 - z;
					t.rotation = Quaternion.Euler(0, y, z);
				};
			});
			return tw;
		}

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return DOTween.make(r, duration, () => { float s = r.color.a; return k => { Color c = r.color; c.a = s + (endValue - s) * k; r.color = c; }; });
		}

		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
		{
			return DOTween.make(g, duration, () => { float s = g.alpha; return k => g.alpha = s + (endValue - s) * k; });
		}

		public static Tweener DOColor(this Image img, Color endValue, float duration)
		{
			return DOTween.make(img, duration, () =>
			{
				Color s = img.color;
				return k => img.color = new Color(s.r + (endValue.r - s.r) * k, s.g + (endValue.g - s.g) * k, s.b + (endValue.b - s.b) * k, s.a + (endValue.a - s.a) * k);
			});
		}

		public static Tweener DOOrthoSize(this Camera cam, float endValue, float duration)
		{
			return DOTween.make(cam, duration, () => { float s = cam.orthographicSize; return k => cam.orthographicSize = s + (endValue - s) * k; });
		}
	}
}
