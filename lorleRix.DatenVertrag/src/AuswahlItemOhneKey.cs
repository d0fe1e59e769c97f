/*
 * Holds three generically typed values, id, value and tokens, without behaviour.
 */
namespace lorleRix.DatenVertrag {
    public class AuswahlItemOhneKey<ValueType1,ValueType2,ValueType3> {
        public ValueType1 id { get; set; }
        public ValueType2 value { get; set; }
        public ValueType3 tokens { get; set; }
    }
}
