/*
 * Data type of a control or grid column value. The designers use several spellings of each type,
 * so the spellings are aliases of four values: STRING (0, the default), NUMBER, DATETIME, BOOLEAN.
 */
namespace lib.info
{
	public enum DataType
	{
		STRING = 0, String = STRING, CHAR = STRING, TEXT = STRING,
		NUMBER = 1, Number = NUMBER, NumberType = NUMBER, Int = NUMBER, INTEGER = NUMBER, DECIMAL = NUMBER,
		DATETIME = 2, DateTime = DATETIME, Date = DATETIME, DateTimeType = DATETIME, Datetime = DATETIME, dtDateTime = DATETIME,
		BOOLEAN = 3, BOOL = BOOLEAN, BooleanType = BOOLEAN
	}
}
