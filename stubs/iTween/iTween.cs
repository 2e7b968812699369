// Stand-in for the iTween tweening plug-in (global class iTween). Each call adds an iTween component to
// the target object that moves, rotates or counts a value over "time" seconds (default 1) after "delay",
// in the engine's Update, with linear easing whatever "easetype" asks. "looptype" loop restarts and
// pingPong runs back and forth. "onupdate" and "oncomplete" are sent by name with SendMessage to
// "onupdatetarget"/"oncompletetarget" (default: the target); ValueTo sends the current value. A new tween
// of the same kind on an object replaces the running one. Argument names are read case-insensitively.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeInBack, easeInOutQuad, easeInOutBack }

    public enum LoopType { none, loop, pingPong }

    private enum Kind { Move, Rotate, Value }

    private Kind kind;
    private Hashtable args;
    private float time = 1f;
    private float delay;
    private LoopType loopType;
    private float elapsed;
    private bool begun;
    private bool backwards;
    private bool stopped;

    private Vector3 amount;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private Quaternion startLocalRotation;
    private float from;
    private float to;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Rotate, args);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Value, args);
    }

    /// <summary>Stops every tween in the loaded scenes.</summary>
    public static void Stop()
    {
        foreach (var tween in FindObjectsOfType<iTween>()) tween.Finish();
    }

    private static void Launch(GameObject target, Kind kind, Hashtable given)
    {
        var args = new Hashtable();
        foreach (DictionaryEntry e in given) args[e.Key.ToString().ToLowerInvariant()] = e.Value;

        foreach (var running in target.GetComponents<iTween>())
        {
            if (running.kind == kind) running.Finish();
        }

        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        if (args.ContainsKey("time")) tween.time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        if (args.ContainsKey("looptype"))
        {
            var loop = args["looptype"];
            tween.loopType = loop is LoopType ? (LoopType)loop : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
        }
        tween.amount = new Vector3(Number(args, "x"), Number(args, "y"), Number(args, "z"));
        tween.from = Number(args, "from");
        tween.to = Number(args, "to");
    }

    private static float Number(Hashtable args, string key)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
    }

    private void Finish()
    {
        stopped = true;
        Destroy(this);
    }

    private void Update()
    {
        if (stopped) return;
        if (!begun)
        {
            delay -= Time.deltaTime;
            if (delay > 0f) return;
            begun = true;
            startPosition = transform.position;
            startRotation = transform.rotation;
            startLocalRotation = transform.localRotation;
        }

        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(backwards ? 1f - t : t);
        if (t < 1f) return;

        if (loopType == LoopType.none)
        {
            Send("oncomplete", null);
            Finish();
            return;
        }
        elapsed = 0f;
        if (loopType == LoopType.pingPong) backwards = !backwards;
    }

    private void Apply(float t)
    {
        switch (kind)
        {
            case Kind.Move:
                transform.position = startPosition + startRotation * (amount * t);
                Send("onupdate", null);
                break;
            case Kind.Rotate:
                transform.localRotation = startLocalRotation * Quaternion.Euler(amount * (360f * t));
                Send("onupdate", null);
                break;
            case Kind.Value:
                Send("onupdate", from + (to - from) * t);
                break;
        }
    }

    private void Send(string message, object value)
    {
        if (!args.ContainsKey(message)) return;
        var target = args[message + "target"] as GameObject ?? gameObject;
        target.SendMessage(args[message].ToString(), value);
    }
}
