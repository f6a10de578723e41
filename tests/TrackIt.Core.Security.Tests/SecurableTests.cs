/*
 * xUnit tests for the security model: securable operations and data, the collections holding them,
 * the permission dictionaries, and roles with their role dictionary. Each test builds its own
 * objects, except that two tests read the static SecuritySecurableOperations members. Those
 * members are shared, and the tests only read them. The tests pin down three rules: equality
 * ignores case and descriptive text, adding a duplicate key keeps the first value, and combining
 * two dictionaries lets the later one win.
 */
using System;
using System.Collections.Generic;
using TrackIt.Core.BOM.Administration;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// Operations and data, the component's operations, the collections, the permission
	/// dictionaries, SecurityRole and SecurityRoleDictionary.
	/// </summary>
	public class SecurableTests
	{
		[Fact]
		public void SecurablesAreEqualByApplicationDomainNameAndFieldAsideFromCase()
		{
			var operation = new SecurableOperation("Tickets", "Close", "Close tickets", SecurableOperationPermission.Execute);
			// This differs in case, text and default permission, yet must equal the first, so
			// equality and the hash use only domain and name, ignoring case.
			var sameOperation = new SecurableOperation("TICKETS", "close", "Other text", SecurableOperationPermission.None);

			Assert.Equal(operation, sameOperation);
			Assert.Equal(operation.GetHashCode(), sameOperation.GetHashCode());
			// This one differs in its first argument, and that alone makes it unequal.
			Assert.NotEqual(operation, new SecurableOperation("Other", "Tickets", "Close", "Close tickets"));
			// A null domain is replaced by "Global".
			Assert.Equal("Global", new SecurableOperation(null, "Close", "Close tickets").Domain);

			var data = new SecurableData(SecureDataField.Department, "Sales", SecurableDataPermission.View);
			// The data name is stored lowercased, which is how "SALES" below compares equal.
			Assert.Equal("sales", data.Name);
			Assert.Equal(data, new SecurableData(SecureDataField.Department, "SALES"));
			// The same name under a different field is a different securable.
			Assert.NotEqual(data, new SecurableData(SecureDataField.Location, "Sales"));
		}

		[Fact]
		public void OperationsHaveLocalizedNamesAndDefaultPermissions()
		{
			Assert.Equal("Administration", SecuritySecurableOperations.Administrator.LocalizedName);
			Assert.Equal(SecurableOperationPermission.Execute, SecuritySecurableOperations.Administrator.DefaultPermission);
			Assert.Equal("Close tickets", new SecurableOperation("Tickets", "Close", "Close tickets", SecurableOperationPermission.None).LocalizedName);
			// The cast selects the overload whose third parameter is a string. A null localized
			// name then falls back to the operation name.
			Assert.Equal("Close", new SecurableOperation("Tickets", "Close", (string)null).LocalizedName);
			Assert.Equal(SecurableDataPermission.View, new SecurableData(SecureDataField.Staff, "x", SecurableDataPermission.View).DefaultPermission);
		}

		[Fact]
		public void ComponentOperationsHoldEachOperationOnceAndAreFoundByName()
		{
			SecurableOperationCollection operations = SecuritySecurableOperations.Instance.Operations;
			Assert.Same(SecuritySecurableOperations.Administrator, operations["Administration"]);
			Assert.True(operations.Contains("Administration"));
			Assert.False(operations.Contains("Nothing"));
			// A missing name makes Contains return false but makes the indexer throw.
			Assert.Throws<KeyNotFoundException>(() => operations["Nothing"]);

			var component = new ComponentSecurableOperations();
			component.AddOperation(new SecurableOperation("Tickets", "Close", "Close tickets"));
			// A name differing only in case counts as a duplicate and is rejected with an
			// exception, so the collection still holds one operation.
			Assert.Throws<ApplicationException>(() => component.AddOperation(new SecurableOperation("Tickets", "CLOSE", "Close tickets")));
			Assert.Single(component.Operations);

			var data = new SecurableDataCollection(new[] { new SecurableData(SecureDataField.Staff, "jsmith") });
			Assert.Contains("jsmith", data.ToString());
		}

		[Fact]
		public void OperationPermissionDictionariesAddIgnoringDuplicatesAndCombineWithTheLastWinning()
		{
			var close = new SecurableOperation("Tickets", "Close", "Close tickets");
			var open = new SecurableOperation("Tickets", "Open", "Open tickets");
			var first = new SecurableOperationPermissionDictionary { { close, SecurableOperationPermission.Execute } };
			// Adding an existing key is ignored rather than throwing, so the first value, Execute,
			// stays.
			first.Add(close, SecurableOperationPermission.None);
			Assert.Equal(SecurableOperationPermission.Execute, first[close]);

			var second = new SecurableOperationPermissionDictionary { { close, SecurableOperationPermission.None }, { open, SecurableOperationPermission.Execute } };
			// The right operand wins on a shared key: close comes out as None from second, while
			// open is carried over.
			SecurableOperationPermissionDictionary sum = first + second;
			Assert.Equal(SecurableOperationPermission.None, sum[close]);
			Assert.Equal(SecurableOperationPermission.Execute, sum[open]);

			// Append changes first in place with the same rule. A count of 2 shows close was
			// overwritten, not duplicated.
			first.Append(second);
			Assert.Equal(SecurableOperationPermission.None, first[close]);
			Assert.Equal(2, first.Count);
		}

		[Fact]
		public void DataPermissionDictionariesAddIgnoringDuplicatesAndCombineWithTheLastWinning()
		{
			var sales = new SecurableData(SecureDataField.Department, "Sales");
			var staff = new SecurableData(SecureDataField.Staff, "jsmith");
			var first = new SecurableDataPermissionDictionary { { sales, SecurableDataPermission.View } };
			// The duplicate Add is ignored here too, so View stays and Delete is dropped.
			first.Add(sales, SecurableDataPermission.Delete);
			Assert.Equal(SecurableDataPermission.View, first[sales]);

			var second = new SecurableDataPermissionDictionary { { sales, SecurableDataPermission.Modify }, { staff, SecurableDataPermission.Add } };
			Assert.Equal(SecurableDataPermission.Modify, (first + second)[sales]);

			first.Append(second);
			Assert.Equal(SecurableDataPermission.Modify, first[sales]);
			Assert.Equal(SecurableDataPermission.Add, first[staff]);
		}

		[Fact]
		public void RoleAnswersFromItsDictionariesAndRoleDictionaryIgnoresDuplicateNames()
		{
			var close = new SecurableOperation("Tickets", "Close", "Close tickets");
			var sales = new SecurableData(SecureDataField.Department, "Sales");
			var role = new SecurityRole("Help desk", "Closes tickets", true, new[] { new Technician(7, "jsmith") },
				new SecurableOperationPermissionDictionary { { close, SecurableOperationPermission.Execute } },
				new SecurableDataPermissionDictionary { { sales, SecurableDataPermission.View } });

			// A role built in memory reports an Id of -1.
			Assert.Equal(-1, role.Id);
			Assert.True(role.HasPermission(close));
			// An operation missing from the role's dictionary gives false.
			Assert.False(role.HasPermission(new SecurableOperation("Tickets", "Open", "Open tickets")));
			Assert.Equal(SecurableOperationPermission.Execute, role.GetPermissions(close));
			Assert.Equal(SecurableDataPermission.View, role.GetPermissions(sales));
			Assert.Equal("jsmith", Assert.Single(role.Technicians).LoginName);
			// Null technician and permission arguments yield an empty collection rather than null.
			Assert.Empty(new SecurityRole("Empty", "", false, null, null).OperationsPermissions);

			var roles = new SecurityRoleDictionary();
			roles.Add("Help desk", role);
			// A second role under the same key is ignored, so the first role remains.
			roles.Add("Help desk", new SecurityRole("Help desk", "Another", false, null, null));
			Assert.Same(role, roles["Help desk"]);
		}
	}
}
