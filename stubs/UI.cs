// Stand-in for Unity's UI components (UnityEngine.UI) and the social platform's local user.
namespace UnityEngine.UI
{
    public class Button : Component
    {
        bool _interactable = true;

        public bool interactable
        {
            get => _interactable;
            set => Show($"interactable {_interactable = value}");
        }
    }

    public class Image : Component
    {
        Sprite _sprite;

        public Sprite sprite
        {
            get => _sprite;
            set => Show($"sprite {(_sprite = value)?.name}");
        }
    }

    /// <summary>Shows its text as a TextMesh does.</summary>
    public class Text : TextMesh
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}
