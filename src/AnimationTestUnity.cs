/*
 * Three objects are moved up and down on the y axis three seconds after start, by two different
 * means so they can be compared side by side. Obj1 and Obj3 get legacy AnimationClips built in
 * code and played through their Animation components. Obj2 gets a DOTween sequence whose steps are
 * eased by AnimationCurves. All three animations start in the same frame, from StartAnimations.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationTestUnity : MonoBehaviour {

    public GameObject Obj1;
    public GameObject Obj2;
    public GameObject Obj3;

    void Start () {
        // Invoke looks the method up by its name string, so renaming StartAnimations stops the
        // call without a compile error.
        Invoke("StartAnimations", 3f);
	}

    private void StartAnimations() {
        StartAnimation1();
        StartAnimation2();
        StartAnimation3();
    }
	
    private void StartAnimation1() {
        AnimationClip newClip = new AnimationClip();
        // A legacy Animation component only plays clips marked legacy, so this flag has to be set
        // before AddClip.
        newClip.legacy = true;

        // Position.y
        Keyframe k1Posy1 = new Keyframe(0.0f, 0.0f, 0, 0);
        // The outgoing tangent of -200 here and the incoming tangent at 2s match the straight
        // slope from 100 down to -100 over one second.
        Keyframe k1Posy2 = new Keyframe(1.0f, 100f, 0, -200f);
        Keyframe k1Posy3 = new Keyframe(2.0f, -100f, -200f, 0);
        Keyframe k1Posy4 = new Keyframe(3.0f, 100f, 0, 0);
        Keyframe k1Posy5 = new Keyframe(4.0f, -100f, 0, 0);

        AnimationCurve posyCurve1 = new AnimationCurve(k1Posy1, k1Posy2, k1Posy3, k1Posy4, k1Posy5);
        // An empty path animates the object's own Transform, and the keys run the clip from 0 to 4
        // seconds.
        newClip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", posyCurve1);

        // Obj1 must already carry an Animation component, or GetComponent returns null and AddClip
        // throws.
        Animation anim1 = Obj1.GetComponent<Animation>();
        anim1.AddClip(newClip, "test animation clip");
        anim1.Play("test animation clip");
    }

    private void StartAnimation2() {
        Sequence mySequence = DOTween.Sequence();

        Keyframe k21 = new Keyframe(0f, 0f, 1000f, 0f);
        Keyframe k22 = new Keyframe(49.4f, 1f, 0f, 1.2312312e+08f);
        AnimationCurve c2 = new AnimationCurve(k21, k22);

        Keyframe k31 = new Keyframe(0f, 0f, 0f, 1f);
        // Tangents of 1 at both ends make c3 the straight line from (0,0) to (1,1), so the step
        // eased by it runs at constant speed.
        Keyframe k32 = new Keyframe(1f, 1f, 1f, 0f);
        AnimationCurve c3 = new AnimationCurve(k31, k32);

        // Appended tweens run one after another, one second each, and move the world y position
        // rather than the local one.
        mySequence.Append(Obj2.transform.DOMoveY(100f, 1f).SetEase(c2));
        mySequence.Append(Obj2.transform.DOMoveY(-100f, 1f).SetEase(c3));
        mySequence.Append(Obj2.transform.DOMoveY(100f, 1f).SetEase(c2));
        mySequence.Append(Obj2.transform.DOMoveY(-100f, 1f).SetEase(c2));
        mySequence.Play();
    }

    private void StartAnimation3() {
        AnimationClip newClip = new AnimationClip();
        newClip.legacy = true;

        // Position.y
        Keyframe k1Posy1 = new Keyframe(0.0f, 0.0f, 0, 1f);
        Keyframe k1Posy2 = new Keyframe(1.0f, 1f, 1f, 0);

        AnimationCurve posyCurve1 = new AnimationCurve(k1Posy1, k1Posy2);
        newClip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", posyCurve1);

        Animation anim1 = Obj3.GetComponent<Animation>();
        anim1.AddClip(newClip, "test animation clip");
        anim1.Play("test animation clip");
    }
}
