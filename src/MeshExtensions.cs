namespace MeshExtension
{
    /// <summary>
    /// Mesh helpers; several modules import this namespace but use nothing from it.
    /// </summary>
    public static class MeshExtensions
    {
    }
}
