/// <summary>
/// Holds the red badge flags for several menus in one lazily created instance. The sidebar flag is
/// derived: setting the task, sign or dial flag recomputes it as the OR of those three, while the
/// shop, speed-up and auto-compound flags stand alone.
/// </summary>
public class RedPointManager
{
    private static RedPointManager _instance;

    public static RedPointManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RedPointManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Speed-up, dial, auto-compound and sidebar start set, while shop, sign and task start clear.
    /// </summary>
    private bool _shopRedPoint;
    private bool _speedUpRedPoint = true;
    private bool _dialRedPoint = true;
    private bool _signRedPoint;
    private bool _taskRedPoint;
    private bool _autoCompundRedPoint = true;
    private bool _sidebarRedPoint = true;

    public bool autoCompundRedPoint
    {
        get
        {
            return _autoCompundRedPoint;
        }

        set
        {
            _autoCompundRedPoint = value;
        }
    }

    public bool speedUpRedPoint
    {
        get
        {
            return _speedUpRedPoint;
        }

        set
        {
            _speedUpRedPoint = value;
        }
    }

    public bool dialRedPoint
    {
        get
        {
            return _dialRedPoint;
        }

        set
        {
            _dialRedPoint = value;
            // Recomputed from all three flags, not just the one being set, so clearing one leaves
            // the sidebar lit while either of the others is still set.
            _sidebarRedPoint = _taskRedPoint || _signRedPoint || _dialRedPoint;
        }
    }

    public bool shopRedPoint
    {
        get
        {
            return _shopRedPoint;
        }

        set
        {
            _shopRedPoint = value;
        }
    }

    public bool signRedPoint
    {
        get
        {
            return _signRedPoint;
        }

        set
        {
            _signRedPoint = value;
            _sidebarRedPoint = _taskRedPoint || _signRedPoint || _dialRedPoint;
        }
    }

    public bool taskRedPoint
    {
        get
        {
            return _taskRedPoint;
        }

        set
        {
            _taskRedPoint = value;
            _sidebarRedPoint = _taskRedPoint || _signRedPoint || _dialRedPoint;
        }
    }

    /// <summary>
    /// True when task, sign or dial is set. It is recomputed in those three setters, and starts
    /// true because dial starts true.
    /// </summary>
    public bool sidebarRedPoint
    {
        get
        {
            return _sidebarRedPoint;
        }
    }
}
