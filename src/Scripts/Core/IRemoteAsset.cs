//Marker for assets that cRemoteDataObjectManager may overwrite with remote data
public interface IRemoteAsset
{
}
