/// <summary>
/// Has no named members; Program passes default(ModelEnum), which is 0.
/// </summary>
public enum ModelEnum
{
}
