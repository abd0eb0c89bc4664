/*
 * Data that saves itself as bytes (DeviceDataGenerator binds them to the device).
 */
public interface IByteSerializable
{
	byte[] SerializeToBytes();
	bool DeserializeFromBytes(byte[] data);
}
