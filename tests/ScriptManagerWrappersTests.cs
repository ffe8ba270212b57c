/*
 * Checks that a scripted-entity address leads back to the managed wrapper whose GCHandle is stored
 * there. The address points to a pointer-sized slot holding the handle value, and an empty slot or
 * a zero address both give null.
 */
using System;
using System.Runtime.InteropServices;
using ScriptManagerWrappers;
using Xunit;

public unsafe class ScriptManagerWrappersTests
{
  [Fact]
  public void ScriptedEntityLeadsToItsOwnWrapper()
  {
    var wrapper = new RefTargetWrapper();
    var handle = GCHandle.Alloc(wrapper);
    IntPtr entity = IntPtr.Zero;
    Assert.Null(GCHandleUtils<RefTargetWrapper>.GetWrapperForScriptedEntity((long)&entity));
    Assert.Null(GCHandleUtils<RefTargetWrapper>.GetWrapperForScriptedEntity(0));
    entity = GCHandle.ToIntPtr(handle);
    Assert.Same(wrapper, GCHandleUtils<RefTargetWrapper>.GetWrapperForScriptedEntity((long)&entity));
    // The handle is allocated by the test, so the test frees it once the lookup has been checked.
    handle.Free();
  }
}
