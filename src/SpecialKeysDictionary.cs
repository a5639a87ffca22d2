using System;
using System.Collections;

namespace SubtitleCreator
{
	/// <summary>
	/// Summary description for SpecialKeysDictionary.
	/// </summary>
	public class SpecialKeysDictionary : System.Collections.DictionaryBase {

		// Restituisce o imposta il valore associato alla chiave specificata.
		public string this[ string key ] {
			// Keys and values are limited to strings; the On* hooks below throw ArgumentException
			// for any other type, even through the untyped IDictionary interface. A missing key
			// returns null.
			get {
				return( (string)Dictionary[key] );
			}
			set {
				Dictionary[key] = value;
			}
		}
  
     
		// Restituisce una raccolta contenente le chiavi del dictionary.
		public System.Collections.ICollection Keys {
			get {
				return( Dictionary.Keys );
			}
		}

     
		// Restituisce una raccolta contenente i valori del dictionary.
		public System.Collections.ICollection Values {
			get {
				return( Dictionary.Values );
			}
		}

     
		// Aggiunge l'elemento con la chiave e il valore specificati al dictionary.
		public void Add( string key, string value ) {
			// Duplicate keys are skipped without an error, while the indexer setter overwrites the
			// existing value.
			if( ! Contains( key ) )
				Dictionary.Add( key, value );
		}
     
		public bool Contains( string key ) {
			// Restituisce true se il dictionary contiene un elemento con la
			// chiave specificata.
			return( Dictionary.Contains( key ) );
		}

		// Rimuove l'elemento con la chiave specificata dal dictionary.
		public void Remove( string key ) {
			Dictionary.Remove( key );
		}


		// Verifica i tipi di chiave e valore prima di eseguire l'operazione specificata.
		protected override void OnInsert( Object key, Object value ) {
			// A null key or value reaches GetType() and throws NullReferenceException instead of
			// ArgumentException. String is sealed, so this exact-type test accepts every string.
			if( key.GetType() != System.Type.GetType("System.String") ) {
				throw new ArgumentException( "key must be of type String.", nameof(key) );
			}
			else {
				string keyString = (string)key;
			}
			if( value.GetType() != System.Type.GetType("System.String") ) {
				throw new ArgumentException( "value must be of type String.", nameof(value) );
			}
			else {
				string valueString = (string)value;
			}
		}
     
     
		// Verifica il tipo di chiave prima di eseguire l'operazione specificata.
		protected override void OnRemove( Object key, Object value ) {
			// Only the key is checked on removal; the stored value is not re-validated.
			if( key.GetType() != System.Type.GetType("System.String") ) {
				throw new ArgumentException( "key must be of type String.", nameof(key) );
			}
          
			string keyString = (string)key;
		}
     
     
		// Verifica i tipi di chiave, dei valori attuali e dei nuovi valori
		// prima di eseguire l'operazione specificata.
		protected override void OnSet( Object key, Object oldValue, Object newValue ){
			if( key.GetType() != System.Type.GetType("System.String") ) {
				throw new ArgumentException( "key must be of type String.", nameof(key) );
			}
			else {
				string keyString = (string)key;
			}
			if( newValue.GetType() != System.Type.GetType("System.String") ) {
				throw new ArgumentException( "newValue must be of type String.", nameof(newValue) );
			}
			else {
				string newValueString = (string)newValue;
			}
		}
     
     
		// Verifica il tipo del valore prima di eseguire l'operazione specificata.
		protected override void OnValidate(  Object key, Object value ) {
			if( key.GetType() != System.Type.GetType("System.String") ) {
				throw new ArgumentException( "key must be of type String.", nameof(key) );
			}
			else {
				string keyString = (string)key;
			}
			if( value.GetType() != System.Type.GetType("System.String") ) {
				throw new ArgumentException( "value must be of type String.", nameof(value) );
			}
			else {
				string valueString = (string)value;
			}
		}
	}
}
