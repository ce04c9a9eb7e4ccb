namespace ATV320DriveV1DeviceServices.Common
{
    /// <summary>
    /// Identifier of a drive file, four bytes.
    /// </summary>
    public class FileId
    {
        public byte Id1 { get; set; }

        public byte Id2 { get; set; }

        public byte Id3 { get; set; }

        public byte Id4 { get; set; }

        /// <summary>
        /// The model's key for the file, for example "0.0.22.0".
        /// </summary>
        public override string ToString()
        {
            return Id1 + "." + Id2 + "." + Id3 + "." + Id4;
        }
    }
}
