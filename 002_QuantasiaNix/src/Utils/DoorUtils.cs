namespace QuantasiaNix.Utils
{
    /// <summary>
    /// Global, Register and DoorSave are named by using static directives in Program.9.cs; no
    /// member of them is called.
    /// </summary>
    public static class Global
    {
    }

    public static class Register
    {
    }

    public static class DoorSave
    {
    }
}

namespace QuantasiaNix.Frameworks
{
    /// <summary>
    /// The namespace that Program.11.cs imports; nothing in it is called.
    /// </summary>
    public static class Framework
    {
    }
}
