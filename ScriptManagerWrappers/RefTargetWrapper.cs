using System;
using System.Runtime.InteropServices;

namespace ScriptManagerWrappers
{
  /// <summary>
  /// C++ ref-target header that every wrapped native object starts with
  /// </summary>
  public struct sRefTarget
  {
    /// <summary>
    /// Native class id of the target
    /// </summary>
    public UInt32 classID;
  };

  /// <summary>
  /// Base of every script wrapper: holds the pointer to the wrapped C++ ref-target
  /// </summary>
  public class RefTargetWrapper : IDisposable
  {
    /// <summary>
    /// The wrapped C++ target, null when nothing is wrapped
    /// </summary>
    protected unsafe sRefTarget* pRefTarget;

    /// <summary>
    /// The wrapped C++ target; the script host sets it after creating a wrapper
    /// </summary>
    public unsafe sRefTarget* InnerPointer
    {
      get { return pRefTarget; }
      set { pRefTarget = value; }
    }

    /// <summary>
    /// Name of the wrapped object; the base has none
    /// </summary>
    public virtual string Name
    {
      get { return null; }
    }

    /// <summary>
    /// Lets go of the wrapped target
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Lets go of the wrapped target; wrappers that own their target destroy it first
    /// </summary>
    protected virtual unsafe void Dispose(bool disposing)
    {
      pRefTarget = null;
    }
  }

  /// <summary>
  /// Names the C++ class a wrapper stands for; the script host finds a wrapper type by it
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class NativeClassIDAttribute : Attribute
  {
    /// <summary>
    /// Takes the C++ class id and the name of its constant
    /// </summary>
    public NativeClassIDAttribute(uint classID, string classIDName)
    {
      ClassID = classID;
      ClassIDName = classIDName;
    }

    /// <summary>
    /// The C++ class id
    /// </summary>
    public uint ClassID { get; private set; }

    /// <summary>
    /// The name of the C++ class id constant
    /// </summary>
    public string ClassIDName { get; private set; }
  }

  /// <summary>
  /// Finds the managed wrapper of a C++ scripted entity
  /// </summary>
  public static class GCHandleUtils<T> where T : class
  {
    /// <summary>
    /// A scripted entity holds in its first field the GCHandle of its wrapper; null for a null entity
    /// or an empty handle
    /// </summary>
    public static unsafe T GetWrapperForScriptedEntity(long pScriptedEntity)
    {
      if (pScriptedEntity == 0)
        return null;
      IntPtr handle = *(IntPtr*)pScriptedEntity;
      return handle == IntPtr.Zero ? null : (T)GCHandle.FromIntPtr(handle).Target;
    }
  }

  /// <summary>
  /// String helpers for calls into C++
  /// </summary>
  public static class Utils
  {
    /// <summary>
    /// An ANSI copy of the string in unmanaged memory
    /// </summary>
    public static unsafe sbyte* GetCharStarFromString(string s)
    {
      return (sbyte*)Marshal.StringToHGlobalAnsi(s);
    }
  }
}
