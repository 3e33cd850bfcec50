/*
 * Collects the settings for adding one item as plain fields behind read/write properties, and
 * packs them into one object array for callers in this assembly. Properties typed with enums keep
 * their value in an int field and cast on get and set, so the packed array carries integers rather
 * than enum values. No field is validated against another and none depends on another: callers set
 * the properties they need and leave the rest at their defaults. Then they call GetParameter,
 * whose element order is what the receiving call relies on.
 */
using System;

namespace ORiN2.ManagedCaoSQL
{
	//-----------------------------------------------------------------------------
	/// <summary>
	///	CaoSQLController.AddItem の引数を一元管理するためのクラス
	/// </summary>
	//-----------------------------------------------------------------------------
	public class CCaoAddItemInfo
	{
		#region メンバ変数

		/// <summary>
		/// A new instance starts with every string null, every bool false and every number zero.
		/// Those defaults are what GetParameter sends for anything that was never assigned.
		/// </summary>
		private String _itemName;
		/// <summary>
		/// Flag for the name, option and parent fields below. Nothing ties them to it: clearing the
		/// flag leaves those values in place, and they are still packed.
		/// </summary>
		private bool _caoVariableEnabled;
		private String _caoVariableName;
		private String _caoVariableOption;
		/// <summary>
		/// Stored as an int behind an enum-typed property. The getter and setter below move the
		/// value between the two types.
		/// </summary>
		private int _caoVariableParentType;
		private String _caoVariableParentName;
		private String _description;
		/// <summary>
		/// Enum stored as an int. An unset instance reports it as ReadWriteAttribute 0 and sends
		/// the integer 0.
		/// </summary>
		private int _readWriteAttribute;
		private String _linkItemSetting;
		/// <summary>
		/// Flag followed by the value string and its type. GetParameter sends all three in this
		/// order whatever the flag holds.
		/// </summary>
		private bool _initializationExistance;
		private String _initializeValue;
		private int _initializeType;
		private bool _useEmpty;
		private bool _useHistory;
		private bool _raiseOnChangeEvent;
		/// <summary>
		/// Int behind the ForceChangeType property, sent as an integer at index 15.
		/// </summary>
		private int _forceChange;
		/// <summary>
		/// Deadband and Minmax each pair an enable flag with a min/max pair of doubles. No check
		/// keeps min at or below max, so DeadbandMin = 5.0 with DeadbandMax = 1.0 is stored and
		/// packed as given.
		/// </summary>
		private bool _deadband;
		/// <summary>
		/// In the packed array DeadbandMin and DeadbandMax sit at indexes 17 and 18, and MinmaxMin
		/// and MinmaxMax at 20 and 21.
		/// </summary>
		private double _deadbandMin;
		private double _deadbandMax;
		private bool _minmax;
		private double _minmaxMin;
		private double _minmaxMax;
		/// <summary>
		/// Chattering and masking each pair an enable flag with an int value. The value is kept and
		/// packed even while its flag is false.
		/// </summary>
		private bool _chatteringEnabled;
		private int _chatteringValue;
		private bool _maskingEnabled;
		private int _maskingValue;
		/// <summary>
		/// BCD flag, then the first operator/value pair. The operator is an enum kept as an int,
		/// and the value is a string that is not parsed here.
		/// </summary>
		private bool _bcdConversionEnabled;
		private int _calculationOperator1;
		private String _calculationValue1;
		/// <summary>
		/// The write-conversion pair is declared before the read pair, but GetParameter packs the
		/// read pair first. Keep that difference in mind when reordering either list.
		/// </summary>
		private bool _convertWriteDataTypeEnabled;
		private int _convertWriteDataType;
		private bool _convertReadDataTypeEnabled;
		private int _convertReadDataType;
		private bool _comparationInArrayEnabled;
		private bool _extractLinking;
		private bool _deactivate;
		/// <summary>
		/// Ints behind the ItemType and LinkPropType properties, then the second operator/value
		/// pair, which is packed last.
		/// </summary>
		private int _itemType;
		private int _linkPropType;
		private int _calculationOperator2;
		private String _calculationValue2;
		#endregion

		#region プロパティ
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String ItemName
		{
			// Plain pass-through with no null, empty or length check, so any string is stored and
			// packed as given. The same holds for every string property here.
			get { return this._itemName; }
			set { this._itemName = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool CaoVariableEnabled
		{
			get { return this._caoVariableEnabled; }
			set { this._caoVariableEnabled = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String CaoVariableName
		{
			get { return this._caoVariableName; }
			set { this._caoVariableName = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String CaoVariableOption
		{
			get { return this._caoVariableOption; }
			set { this._caoVariableOption = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : CaoVariableParentType</value>
		//-----------------------------------------------------------------------------
		public CaoVariableParentType CaoVariableParentType
		{
			// Casting an int to an enum never checks that a member with that value exists, so any
			// stored int comes back as an enum value, even an undefined one. This holds for every
			// enum-typed property here.
			get { return (CaoVariableParentType)this._caoVariableParentType; }
			// Only the underlying number is kept, so GetParameter sends this as a boxed int at
			// index 4, not as a CaoVariableParentType.
			set { this._caoVariableParentType = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String CaoVariableParentName
		{
			get { return this._caoVariableParentName; }
			set { this._caoVariableParentName = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String Description
		{
			get { return this._description; }
			set { this._description = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : ReadWriteAttribute</value>
		//-----------------------------------------------------------------------------
		public ReadWriteAttribute ReadWriteAttribute
		{
			// Same int-backed pattern. The packed array carries this at index 7.
			get { return (ReadWriteAttribute)this._readWriteAttribute; }
			set { this._readWriteAttribute = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String LinkItemSetting
		{
			get { return this._linkItemSetting; }
			set { this._linkItemSetting = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool InitializationExistance
		{
			get { return this._initializationExistance; }
			set { this._initializationExistance = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String InitializeValue
		{
			get { return this._initializeValue; }
			set { this._initializeValue = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : VariantType</value>
		//-----------------------------------------------------------------------------
		public VariantType InitializeType
		{
			// Int-backed VariantType, reported as VariantType 0 until it is set, and packed at
			// index 11.
			get { return (VariantType)this._initializeType; }
			set { this._initializeType = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool UseEmpty
		{
			get { return this._useEmpty; }
			set { this._useEmpty = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool UseHistory
		{
			get { return this._useHistory; }
			set { this._useHistory = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool RaiseOnChangeEvent
		{
			get { return this._raiseOnChangeEvent; }
			set { this._raiseOnChangeEvent = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : ForceChangeType</value>
		//-----------------------------------------------------------------------------
		public ForceChangeType ForceChange
		{
			get { return (ForceChangeType)this._forceChange; }
			set { this._forceChange = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool Deadband
		{
			get { return this._deadband; }
			set { this._deadband = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : double</value>
		//-----------------------------------------------------------------------------
		public double DeadbandMin
		{
			get { return this._deadbandMin; }
			set { this._deadbandMin = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : double</value>
		//-----------------------------------------------------------------------------
		public double DeadbandMax
		{
			get { return this._deadbandMax; }
			set { this._deadbandMax = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool Minmax
		{
			get { return this._minmax; }
			set { this._minmax = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : double</value>
		//-----------------------------------------------------------------------------
		public double MinmaxMin
		{
			get { return this._minmaxMin; }
			set { this._minmaxMin = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : double</value>
		//-----------------------------------------------------------------------------
		public double MinmaxMax
		{
			get { return this._minmaxMax; }
			set { this._minmaxMax = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool ChatteringEnabled
		{
			get { return this._chatteringEnabled; }
			set { this._chatteringEnabled = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : int</value>
		//-----------------------------------------------------------------------------
		public int ChatteringValue
		{
			get { return this._chatteringValue; }
			set { this._chatteringValue = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool MaskingEnabled
		{
			get { return this._maskingEnabled; }
			set { this._maskingEnabled = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : int</value>
		//-----------------------------------------------------------------------------
		public int MaskingValue
		{
			get { return this._maskingValue; }
			set { this._maskingValue = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool BCDConversionEnabled
		{
			get { return this._bcdConversionEnabled; }
			set { this._bcdConversionEnabled = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : Operator</value>
		//-----------------------------------------------------------------------------
		public Operator CalculationOperator1
		{
			// Both calculation operators are kept as ints, at indexes 27 and 38 of the packed
			// array.
			get { return (Operator)this._calculationOperator1; }
			set { this._calculationOperator1 = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String CalculationValue1
		{
			get { return this._calculationValue1; }
			set { this._calculationValue1 = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool ConvertWriteDataTypeEnabled
		{
			get { return this._convertWriteDataTypeEnabled; }
			set { this._convertWriteDataTypeEnabled = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : VariantType</value>
		//-----------------------------------------------------------------------------
		public VariantType ConvertWriteDataType
		{
			// Setting the type does not set ConvertWriteDataTypeEnabled. The flag and the type are
			// independent fields and are sent separately.
			get { return (VariantType)this._convertWriteDataType; }
			set { this._convertWriteDataType = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool ConvertReadDataTypeEnabled
		{
			get { return this._convertReadDataTypeEnabled; }
			set { this._convertReadDataTypeEnabled = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : VariantType</value>
		//-----------------------------------------------------------------------------
		public VariantType ConvertReadDataType
		{
			// Like the write pair, this type is packed whatever its enable flag says.
			get { return (VariantType)this._convertReadDataType; }
			set { this._convertReadDataType = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool ComparationInArrayEnabled
		{
			get { return this._comparationInArrayEnabled; }
			set { this._comparationInArrayEnabled = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool ExtractLinking
		{
			get { return this._extractLinking; }
			set { this._extractLinking = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : bool</value>
		//-----------------------------------------------------------------------------
		public bool Deactivate
		{
			get { return this._deactivate; }
			set { this._deactivate = value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : ItemType</value>
		//-----------------------------------------------------------------------------
		public ItemType ItemType
		{
			get { return (ItemType)this._itemType; }
			set { this._itemType = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : LinkPropType</value>
		//-----------------------------------------------------------------------------
		public LinkPropType LinkPropType
		{
			get { return (LinkPropType)this._linkPropType; }
			set { this._linkPropType = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : Operator</value>
		//-----------------------------------------------------------------------------
		public Operator CalculationOperator2
		{
			get { return (Operator)this._calculationOperator2; }
			set { this._calculationOperator2 = (int)value; }
		}
		//-----------------------------------------------------------------------------
		/// <value>データタイプ : String</value>
		//-----------------------------------------------------------------------------
		public String CalculationValue2
		{
			get { return this._calculationValue2; }
			set { this._calculationValue2 = value; }
		}
		#endregion

		#region 外部関数
		/// <summary>
		/// Builds a new 40-element array on each call. The order follows the field declarations
		/// except in one place: the read-conversion flag and type (indexes 29 and 30) come before
		/// the write-conversion flag and type (31 and 32).
		/// </summary>
		internal object[] GetParameter()
		{
			// Each bool, int and double is boxed as it is read, so the array is a snapshot:
			// setting a property afterwards does not change an array already returned. Enum-backed
			// entries are raw ints, for example ItemType at index 36 and LinkPropType at 37.
			object[] param =
			{
				this._itemName,
				this._caoVariableEnabled,
				this._caoVariableName,
				this._caoVariableOption,
				this._caoVariableParentType,
				this._caoVariableParentName,
				this._description,
				this._readWriteAttribute,
				this._linkItemSetting,
				this._initializationExistance,
				this._initializeValue,
				this._initializeType,
				this._useEmpty,
				this._useHistory,
				this._raiseOnChangeEvent,
				this._forceChange,
				this._deadband,
				this._deadbandMin,
				this._deadbandMax,
				this._minmax,
				this._minmaxMin,
				this._minmaxMax,
				this._chatteringEnabled,
				this._chatteringValue,
				this._maskingEnabled,
				this._maskingValue,
				this._bcdConversionEnabled,
				this._calculationOperator1,
				this._calculationValue1,
				this._convertReadDataTypeEnabled,
				this._convertReadDataType,
				this._convertWriteDataTypeEnabled,
				this._convertWriteDataType,
				this._comparationInArrayEnabled,
				this._extractLinking,
				this._deactivate,
				this._itemType,
				this._linkPropType,
				this._calculationOperator2,
				this._calculationValue2,
			};
			// The caller gets a freshly built array, so changing its elements does not write back
			// into this instance.
			return param;
		}
		#endregion
	}
}
