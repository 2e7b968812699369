/// <summary>
/// Requires each implementer to expose a read-only string objectID.
/// </summary>
public interface ISaveableDataObject {
    string objectID { get; }
}
