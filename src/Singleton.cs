/// <summary>
/// Base for lazily created singletons: Instance, GetInstance and GetInst all return one static T
/// per closed type, built with new T() on first access, so the new() constraint requires T to have
/// a public parameterless constructor.
/// </summary>
public abstract class Singleton<T>
where T : new()
{
    private static T m_sInstance;

    protected Singleton()
    {

    }

    public static T Instance
    {
        get
        {
            if (m_sInstance == null)
            {
                m_sInstance = new T();
            }
            return m_sInstance;
        }
    }

    public static T GetInstance()
    {
        if (m_sInstance == null)
        {
            m_sInstance = new T();
        }
        return m_sInstance;
    }

    public static T GetInst()
    {
        return GetInstance();
    }

    /// <summary>
    /// 强制初始化，防止子类构造函数为private/protected
    /// </summary>
    public void Touch()
    {

    }
}
