/// <summary>
/// Contract to write an object as a JSON string and to load data back from one.
/// </summary>
public interface IJsonify {
    string ToJsonString();
    void FromJsonToData(string json);
}
