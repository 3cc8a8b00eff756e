/*
 * Stand-in for StrCmpLogicalW of Windows' shlwapi.dll, written so that LogicalStringComparer
 * runs under Mono here. Strings are UTF-16; runs of digits compare by their value, everything
 * else compares without case. Returns -1, 0 or 1.
 */
#include <stdint.h>
#include <wctype.h>

static int is_digit(uint16_t c)
{
	return c >= '0' && c <= '9';
}

int StrCmpLogicalW(const uint16_t *x, const uint16_t *y)
{
	while (*x && *y) {
		if (is_digit(*x) && is_digit(*y)) {
			const uint16_t *xs, *ys;
			int xn = 0, yn = 0, order = 0;
			while (*x == '0') x++;
			while (*y == '0') y++;
			for (xs = x; is_digit(*x); x++) xn++;
			for (ys = y; is_digit(*y); y++) yn++;
			if (xn != yn) return xn < yn ? -1 : 1;
			for (; xs < x; xs++, ys++) {
				if (*xs != *ys) {
					order = *xs < *ys ? -1 : 1;
					break;
				}
			}
			if (order) return order;
			continue;
		}
		wint_t a = towlower(*x), b = towlower(*y);
		if (a != b) return a < b ? -1 : 1;
		x++;
		y++;
	}
	return *x ? 1 : *y ? -1 : 0;
}
