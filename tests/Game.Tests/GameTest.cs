/*
 * Gives each test a clean slate within one process. The engine is reset, PlayerPrefs are pointed
 * at a temp file and emptied, and the game assembly's static fields get back the values they held
 * when first snapshotted. The snapshot also records the elements of static lists and the instance
 * fields of game classes held in statics, because restoring a reference alone would keep their
 * changed contents. Tests run one at a time because all of this state is shared by the whole
 * process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh engine scene, empty PlayerPrefs and the game's statics as at a new start of the app.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Taken once, when GameTest is first initialised, before any test can change a static.
    /// </summary>
    static readonly List<(FieldInfo field, object value, object[] items)> statics = SnapshotStatics();
    // The game's own objects held in statics (e.g. StoredBoolean's cached value) get their fields back too.
    static readonly List<(object holder, FieldInfo field, object value)> holders = statics
        .Where(s => s.value != null && s.value.GetType().Assembly == typeof(Money).Assembly && s.value.GetType().IsClass && !(s.value is UnityEngine.Object) && !(s.value is Delegate))
        .SelectMany(s => s.value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => (s.value, f, f.GetValue(s.value)))).ToList();

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests.prefs");
        PlayerPrefs.DeleteAll();
        foreach (var (field, value, items) in statics)
        {
            // Readonly statics can't be reassigned, so for them only their list contents are
            // restored below.
            if (!field.IsInitOnly) field.SetValue(null, value);
            if (value is IList list && items != null)
            {
                // Fixed-size lists such as arrays are overwritten element by element; growable
                // lists are emptied and refilled.
                if (list.IsFixedSize) { for (int i = 0; i < items.Length; i++) list[i] = items[i]; }
                else { list.Clear(); foreach (var item in items) list.Add(item); }
            }
        }
        foreach (var (holder, field, value) in holders) field.SetValue(holder, value);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
    }

    static List<(FieldInfo, object, object[])> SnapshotStatics()
    {
        var result = new List<(FieldInfo, object, object[])>();
        foreach (var type in typeof(Money).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            // Static constructors run first, so the snapshot holds initialised values rather than
            // defaults that a later first access would replace.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral) continue;
                var value = field.GetValue(null);
                // A readonly field that is not a list can't be restored and is skipped; readonly
                // lists are kept for their contents.
                if (field.IsInitOnly && !(value is IList)) continue;
                result.Add((field, value, value is IList list ? list.Cast<object>().ToArray() : null));
            }
        }
        return result;
    }

    // A new GameObject, inactive until Activate, so inspector fields can be set before Awake.
    protected static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }
}
