// Stands in for Unity: engine types shared by several stand-in files; each is completed in its own partial file.
namespace UnityEngine
{
    public partial class Texture : Object { }
    public partial class Texture2D : Texture { }
    public partial class Sprite : Object { }
    public partial class Material : Object { }
    public partial class Camera : Behaviour { }
    public partial class Renderer : Component { }
    public partial class Animator : Behaviour { }
    public partial class Rigidbody : Component { }
    public partial class Collider : Component { }
}
