// Part of the stand-in for the Unity engine: Event, the GUI event. Event.current describes the input of the
// frame as OnGUI would see it: a mouse press, release or drag, else a key press or release, else Repaint;
// mousePosition in GUI coordinates (y down from the top of the screen).
namespace UnityEngine
{
    public sealed class Event
    {
        private static Event s_Current;

        public Event()
        {
            type = EventType.Layout;
            character = '\0';
            commandName = "";
        }

        public Event(Event other)
            : this()
        {
            if (other == null)
                return;
            type = other.type;
            mousePosition = other.mousePosition;
            delta = other.delta;
            button = other.button;
            modifiers = other.modifiers;
            clickCount = other.clickCount;
            character = other.character;
            keyCode = other.keyCode;
            commandName = other.commandName;
        }

        /// The event set by the host (see Event.current's setter), else one made from Input.
        public static Event current
        {
            get { return s_Current ?? FromInput(); }
            set { s_Current = value; }
        }

        private static Event FromInput()
        {
            Event e = new Event();
            Vector3 m = Input.mousePosition;
            e.mousePosition = new Vector2(m.x, Screen.height - m.y);
            e.type = EventType.Repaint;
            for (int b = 0; b < 3; b++)
            {
                if (Input.GetMouseButtonDown(b))
                {
                    e.type = EventType.MouseDown;
                    e.button = b;
                    e.clickCount = 1;
                    break;
                }
                if (Input.GetMouseButtonUp(b))
                {
                    e.type = EventType.MouseUp;
                    e.button = b;
                    e.clickCount = 1;
                    break;
                }
                if (Input.GetMouseButton(b))
                {
                    e.type = EventType.MouseDrag;
                    e.button = b;
                    break;
                }
            }
            if (e.type == EventType.Repaint && Input.anyKeyDown)
                e.type = EventType.KeyDown;
            EventModifiers mods = EventModifiers.None;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                mods |= EventModifiers.Shift;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                mods |= EventModifiers.Control;
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
                mods |= EventModifiers.Alt;
            e.modifiers = mods;
            return e;
        }

        public EventType type { get; set; }

        public EventType rawType
        {
            get { return type; }
        }

        public Vector2 mousePosition { get; set; }

        public Vector2 delta { get; set; }

        public int button { get; set; }

        public EventModifiers modifiers { get; set; }

        public int clickCount { get; set; }

        public char character { get; set; }

        public KeyCode keyCode { get; set; }

        public string commandName { get; set; }

        public bool shift
        {
            get { return (modifiers & EventModifiers.Shift) != 0; }
        }

        public bool control
        {
            get { return (modifiers & EventModifiers.Control) != 0; }
        }

        public bool alt
        {
            get { return (modifiers & EventModifiers.Alt) != 0; }
        }

        public bool command
        {
            get { return (modifiers & EventModifiers.Command) != 0; }
        }

        public bool isMouse
        {
            get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; }
        }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }

        public void Use()
        {
            type = EventType.Used;
        }

        public static Event KeyboardEvent(string key)
        {
            Event e = new Event();
            e.type = EventType.KeyDown;
            try
            {
                e.keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), key, true);
            }
            catch (System.Exception)
            {
                e.keyCode = KeyCode.None;
            }
            return e;
        }
    }
}
