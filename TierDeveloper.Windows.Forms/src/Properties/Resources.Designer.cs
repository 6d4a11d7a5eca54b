namespace TierDeveloper.Windows.Forms.Properties {
  [global::System.Diagnostics.DebuggerNonUserCode()]
  [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
  internal class Resources {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal Resources() {
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    internal static global::System.Drawing.Bitmap domain_objects2 {
      get {
        object obj = ResourceManager.GetObject("domain_objects2", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
      }
    }

    internal static global::System.Drawing.Bitmap peristence_objects {
      get {
        object obj = ResourceManager.GetObject("peristence_objects", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
      }
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }
  }
}
