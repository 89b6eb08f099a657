namespace Termostat.ContentClasess
{
    /// <summary>
    /// An editable value as its model sees it: its slot in the model's flag arrays and its flags.
    /// </summary>
    public interface IEXTContent
    {
        int indexarray_2 { get; set; }
        bool HasChanged { get; set; }
        bool HasError { get; set; }
    }
}
