// Filter pickers shared by the report pages. The pages keep their choices in hidden fields:
// - [data-list]: check boxes for a list read from a hidden field (JSON of {Key, Value},
//   {value, text} or {Value, Label}), from the web service ("service:RetrieveAgents") or given
//   inline as JSON; the picks go comma-joined into data-target, "true"/"false" for "All" into
//   each field of data-all.
// - [data-date-field]: an editable en-GB date (dd/MM/yyyy) written into that hidden field.
// - input[data-flag]: a check box that writes "true"/"false" into that hidden field.
// - input[data-report-type]: a choice that sets hdReportTyp, empties hfdTempList and posts back,
//   so the page reloads that list.
(function () {
    function field(name) {
        return document.getElementById(name) || document.querySelector('[id$="_' + name + '"]');
    }

    function items(list) {
        return list.map(function (o) {
            if ('Label' in o) return { value: String(o.Value), label: o.Label };
            if ('text' in o) return { value: String(o.value), label: o.text };
            return { value: String(o.Key), label: o.Value };
        });
    }

    function box(container, text, checked, onchange) {
        var label = document.createElement('label');
        var input = document.createElement('input');
        input.type = 'checkbox';
        input.checked = checked;
        input.onchange = onchange;
        label.appendChild(input);
        label.appendChild(document.createTextNode(text + ' '));
        container.appendChild(label);
        return input;
    }

    function renderList(container, list) {
        var target = field(container.getAttribute('data-target'));
        var flags = (container.getAttribute('data-all') || '').split(',').filter(Boolean).map(field);
        if (flags.length && flags[0].value === '') flags.forEach(function (f) { f.value = 'true'; });
        var picked = target.value ? target.value.split(',') : [];
        var boxes = [];
        function write() {
            target.value = boxes.filter(function (b) { return b.input.checked; })
                .map(function (b) { return b.value; }).join(',');
            flags.forEach(function (f) { f.value = all && all.checked ? 'true' : 'false'; });
        }
        var all = flags.length ? box(container, 'All', flags[0].value === 'true', write) : null;
        items(list).forEach(function (item) {
            boxes.push({ value: item.value, input: box(container, item.label, picked.indexOf(item.value) >= 0, write) });
        });
    }

    function loadList(container) {
        var source = container.getAttribute('data-list');
        if (source.indexOf('service:') === 0) {
            var request = new XMLHttpRequest();
            request.open('GET', 'SydavanDataWebService.asmx/' + source.substring(8));
            request.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
            request.onload = function () {
                renderList(container, JSON.parse(JSON.parse(request.responseText).d));
            };
            request.send();
        } else {
            var json = source.charAt(0) === '[' ? source : field(source).value;
            renderList(container, JSON.parse(json || '[]'));
        }
    }

    function dateBox(span) {
        var hidden = field(span.getAttribute('data-date-field'));
        var input = document.createElement('input');
        input.type = 'text';
        input.value = hidden.value.split(' ')[0];
        input.oninput = function () { hidden.value = input.value; };
        span.appendChild(input);
    }

    window.addEventListener('load', function () {
        Array.prototype.forEach.call(document.querySelectorAll('[data-list]'), loadList);
        Array.prototype.forEach.call(document.querySelectorAll('[data-date-field]'), dateBox);
        Array.prototype.forEach.call(document.querySelectorAll('input[data-flag]'), function (input) {
            var hidden = field(input.getAttribute('data-flag'));
            input.checked = hidden.value === 'true';
            input.onchange = function () { hidden.value = input.checked ? 'true' : 'false'; };
        });
        Array.prototype.forEach.call(document.querySelectorAll('input[data-report-type]'), function (input) {
            var hidden = field('hdReportTyp');
            input.checked = hidden.value === input.getAttribute('data-report-type');
            input.onchange = function () {
                hidden.value = input.getAttribute('data-report-type');
                field('hfdTempList').value = '';
                __doPostBack('', '');
            };
        });
    });
})();
