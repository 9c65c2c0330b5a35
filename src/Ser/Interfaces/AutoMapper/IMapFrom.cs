namespace Ser.Interfaces.AutoMapper
{
    /// <summary>
    /// Marks a class that AutoMapperConfig maps from T by matching member names.
    /// </summary>
    public interface IMapFrom<T>
    {
    }
}
