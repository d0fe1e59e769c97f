/*
 * Generic key/value pair without logic; the caller chooses both types.
 */
namespace lorleRix.DatenVertrag {
    public class AuswahlItem<KeyType, ValueType> {
        public KeyType Key { get; set; }
        public ValueType Value { get; set; }
    }
}
