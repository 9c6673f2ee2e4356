/*
 * Pairs a string key with a string value as public, writable fields.
 */
namespace VGameData {
    public class VDataParameter {
        public string key;
        public string value;

        public VDataParameter(string _key, string _value) {
            key = _key;
            value = _value;
        }
    }
}
