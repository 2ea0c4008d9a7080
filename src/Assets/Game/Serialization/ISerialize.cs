/*
 * Contract pairing Write, which takes a PropertyWriter, with Read, which takes a PropertyReader.
 */
namespace Assets.Game.Serialization
{
	public interface ISerialize
	{
		void Write(PropertyWriter writer);
		void Read(PropertyReader reader);
	}
}
