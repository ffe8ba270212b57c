using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Design;

namespace ScriptManagerWrappers
{
  /// <summary>
  /// Wrapper for StaticBitmapHeading. the SLC struct of which is defined in "context.h"
  /// </summary>
  [DefaultMember("Item"), NativeClassID(1050, "CLASSID_STATICBITMAPHEADINGMENUITEM")]
  [Description("One BitmapHeading (texture crop) and can NOT have focus. Displays the heading of a contact.")]
  public class StaticBitmapHeadingWrapper : StaticBitmapWrapper
  {
    #region Private Helper For C++ interface
    /// <summary>
    /// C++ defined struct for StaticBitmapHeading widgets
    /// </summary>
    private unsafe struct sStaticBitmapHeading
    {
      /// <summary>
      /// Field order and types must match the native struct exactly, because the pointer cast reads
      /// raw memory; the base bitmap block comes first so the heading data follows it.
      /// </summary>
      public sStaticBitmapNoScroll staticBitmap;
      UInt32 headingType;
    };
    /// <summary>
    /// Helper function to hide un-safe code for getting a pointer 
    ///  to the 'real' C++ wrapped structure
    /// </summary>
    private unsafe sStaticBitmapHeading* Get_sStaticBitmapHeading()
    {
      // Only valid while pRefTarget points at a live native StaticBitmapHeading; the cast performs
      // no type or null check.
      return (sStaticBitmapHeading*)pRefTarget;
    }
    #endregion

    #region Exposed Constructors
    /// <summary>
    /// Default constructor, does not wrap any target, will fail if pRefTarget is 
    /// used or if a c++ class instance pointer is not wrapped
    /// </summary>
    public StaticBitmapHeadingWrapper()
    {
    }
    #endregion
  }
}
