namespace ScriptManagerWrappers
{
  /// <summary>
  /// C++ defined base block of the StaticBitmap widgets
  /// </summary>
  public struct sStaticBitmapNoScroll
  {
    /// <summary>
    /// The ref-target header comes first
    /// </summary>
    public sRefTarget refTarget;
  };

  /// <summary>
  /// Wrapper for StaticBitmap, base of the StaticBitmap widget wrappers
  /// </summary>
  public class StaticBitmapWrapper : RefTargetWrapper
  {
  }
}
