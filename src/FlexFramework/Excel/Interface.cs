/*
 * Declares contracts for turning cell text into values of a reported Type, and for building
 * objects from one Row or a whole Table, in both untyped and generic forms.
 */
namespace FlexFramework.Excel {
	public interface IConverter {
		object Convert(string input);
		System.Type Type { get; }
	}

	public interface IGenerator {
		object Instantiate(Row row);
	}

	public interface IGenerator<T> {
		T Instantiate(Row row);
	}

	public interface ITableGenerator {
		System.Collections.Generic.IEnumerable<object> Instantiate(Table table);
	}

	public interface ITableGenerator<T> {
		System.Collections.Generic.IEnumerable<T> Instantiate(Table table);
	}
}
